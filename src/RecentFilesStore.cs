/*
 * Keeps the most-recently-used file list inside the application settings, newest first, capped at
 * ten paths, with duplicates removed case-insensitively. Add and Remove edit the settings list in
 * place, then save the settings and raise Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Pilot.PilotPDF
{
    internal class RecentFilesStore : IRecentFiles
    {
        private const int CAPACITY = 10;
        private readonly IApplicationSettingsProvider _settingsProvider;

        public RecentFilesStore(IApplicationSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
        }

        public event EventHandler Changed;

        /// <summary>
        /// Returns a copy, so callers enumerating it are unaffected by later Add or Remove calls.
        /// </summary>
        public IEnumerable<string> Paths => Stored.ToList();

        public void Add(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            var paths = Stored;
            // Take a full list of ten. Adding "C:\a.pdf" when "c:\A.PDF" is stored drops the old
            // entry and puts the new spelling first, so the list keeps ten. Adding an unseen path
            // makes eleven, and RemoveRange(10, 1) drops the last one.
            paths.RemoveAll(path => IsSameFile(path, filePath));
            paths.Insert(0, filePath);
            if (paths.Count > CAPACITY)
            {
                // оставляем только 10 последних файлов
                paths.RemoveRange(CAPACITY, paths.Count - CAPACITY);
            }
            Save();
        }

        public void Remove(string filePath)
        {
            if (Stored.RemoveAll(path => IsSameFile(path, filePath)) > 0)
                Save();
        }

        private List<string> Stored
        {
            get
            {
                var settings = _settingsProvider.Settings;
                // Creates and stores an empty list when the settings have none, so every caller
                // edits the same list object that the settings hold.
                return settings.RecentFiles ?? (settings.RecentFiles = new List<string>());
            }
        }

        private void Save()
        {
            _settingsProvider.SaveSettings();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private static bool IsSameFile(string left, string right)
        {
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }
    }
}
