// Stand-in for Welletec.Pilot.XpsRender's IRenderHostApp (the maker's library is not available): the
// application hosting a preview.
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender
{
    public interface IRenderHostApp
    {
        XpsRenderType AppType { get; }

        IContextThreadDispatcher GetDispatcher();

        string GetCurrentOpenedFile();

        DocumentContext GetCurrentDocumentContext();

        DocumentContext GetCompiledDocumentContext();
    }
}
