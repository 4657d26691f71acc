/*
 * A single call asking the viewer to begin shutting down.
 */
namespace Welletec.Pilot.PilotPDF
{
    public interface IUpdatableViewer
    {
        void BeginShutdown();
    }
}
