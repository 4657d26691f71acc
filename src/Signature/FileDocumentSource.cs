/*
 * Exposes a document at a fixed path whose content is opened through the document context for the
 * DocumentSecurity area. Its Changed accessors discard handlers, so subscribers are never
 * notified.
 */
using Welletec.Pilot.XpsRender.Tools;
using System;
using System.IO;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class FileDocumentSource : ISignedDocumentSource
    {
        private readonly DocumentContext _context;

        public FileDocumentSource(string filePath, DocumentContext context)
        {
            FilePath = filePath;
            _context = context;
        }

        public string FilePath { get; }

        public Stream OpenContent()
        {
            return _context.GetStream(DocumentUsageArea.DocumentSecurity);
        }

        public event EventHandler Changed
        {
            add { }
            remove { }
        }
    }
}
