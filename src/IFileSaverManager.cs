namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// Decides how unsaved changes are handled when a document is saved or closed.
    /// </summary>
    internal interface IFileSaverManager
    {
        /// <summary>
        /// True when saved, null for No or nothing to save, false when the user cancelled, so the
        /// pending close or switch should be stopped.
        /// </summary>
        bool? CheckToSaveChanges();

        void SaveFile();

        bool? SaveFileAs();
    }
}
