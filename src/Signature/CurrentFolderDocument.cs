/*
 * Tracks which part of a folder document holds the shown page and serves that part's file as the
 * signed content. Changed is raised only when a page switch moves to a different part.
 */
using System;
using System.IO;
using Welletec.Pilot.XpsRender.Folder;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class CurrentFolderDocument : ISignedDocumentSource
    {
        private readonly FolderDocument _document;
        private FolderDocumentPart _part;

        public CurrentFolderDocument(FolderDocument document)
        {
            _document = document;
            // Starts on the part for page 0. If there is none, FilePath is null and OpenContent
            // returns null.
            _part = document.FindPart(0);
        }

        public FolderDocumentPart Part => _part;

        public string FilePath => _part?.FilePath;

        public Stream OpenContent()
        {
            var path = FilePath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            return File.OpenRead(path);
        }

        public event EventHandler Changed;

        public void ShowPage(int page)
        {
            var part = _document.FindPart(page);
            // An unknown page, or a page in the current part, raises no event.
            if (part == null || part == _part)
                return;

            _part = part;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
