// Stand-in for the entries of Welletec.Pilot.XpsMerger's files list (the maker's library is not
// available): one file to compose.
using Welletec.Pilot.XpsRender.Merger;

namespace Welletec.Pilot.XpsMerger.ViewModels
{
    public class ComposerFile : IFileInfo
    {
        public ComposerFile(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
