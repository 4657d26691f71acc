// Stand-in for Welletec.Pilot.XpsRender's IPreviewModel (the maker's library is not available):
// something that shows a document.
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender
{
    public interface IPreviewModel
    {
        void Show(DocumentContext context, RenderMode renderMode);
    }
}
