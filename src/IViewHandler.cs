/*
 * Shows or hides the main view and manages a separate fullscreen view.
 */
namespace Welletec.Pilot.PilotPDF
{
    public interface IViewHandler
    {
        void Hide();

        void CreateAndShowFullscreenView(MainViewModel fullscreen);

        void CloseFullscreenView();

        void Show();
    }
}
