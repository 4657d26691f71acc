// Stand-in for Welletec.Pilot.XpsRender's RenderMode, EUpdateFlag and XpsRenderType (the maker's
// library is not available).
namespace Welletec.Pilot.XpsRender
{
    /// <summary>Why a document is shown again.</summary>
    public enum RenderMode
    {
        DocumentChanged
    }

    /// <summary>What a preview updates on its own.</summary>
    public enum EUpdateFlag
    {
        Page
    }

    /// <summary>Which application hosts the renderer.</summary>
    public enum XpsRenderType
    {
        MinimalViewer
    }
}
