namespace Welletec.Pilot.PilotPDF.Tests
{
    /// <summary>
    /// Test double of the program's settings provider: the settings stay in memory and saves are counted.
    /// </summary>
    internal class SettingsProviderDouble : IApplicationSettingsProvider
    {
        public ApplicationSettings Settings { get; } = new ApplicationSettings();
        public int Saves { get; private set; }
        public void SaveSettings() => Saves++;
    }
}
