/*
 * Exposes the application settings and a call that persists them.
 */
namespace Welletec.Pilot.PilotPDF
{
    public interface IApplicationSettingsProvider
    {
        ApplicationSettings Settings { get; }

        void SaveSettings();
    }
}
