// Stand-in for Welletec.Pilot.XpsRender's Merger.IDocumentContentProvider, IFileInfo and
// DocumentContentStrategy (the maker's library is not available): where the composer gets the
// content of a listed file from.
using System.IO;

namespace Welletec.Pilot.XpsRender.Merger
{
    public interface IDocumentContentProvider
    {
        /// <summary>
        /// A stream the caller disposes.
        /// </summary>
        Stream GetStream(IFileInfo fileInfo, DocumentContentStrategy strategy);
    }

    public interface IFileInfo
    {
        string FilePath { get; }
    }

    public enum DocumentContentStrategy
    {
        Original,
        WithInjections
    }
}
