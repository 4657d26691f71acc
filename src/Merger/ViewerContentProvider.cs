/*
 * Provides document content by opening the file at the given path for reading, whatever strategy
 * is requested; the caller owns the returned stream.
 */
using System.IO;
using Welletec.Pilot.XpsRender.Merger;

namespace Welletec.Pilot.PilotPDF.Merger
{
    internal class ViewerContentProvider : IDocumentContentProvider
    {
        public Stream GetStream(IFileInfo fileInfo, DocumentContentStrategy strategy)
        {
            return File.OpenRead(fileInfo.FilePath);
        }
    }
}
