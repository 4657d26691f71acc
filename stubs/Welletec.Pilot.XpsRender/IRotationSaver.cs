// Stand-in for Welletec.Pilot.XpsRender's IRotationSaver (the maker's library is not available):
// told when the user rotated pages of the document.
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender
{
    public interface IRotationSaver
    {
        void SaveRotation(DocumentContext context);
    }
}
