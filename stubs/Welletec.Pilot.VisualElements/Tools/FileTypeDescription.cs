// Stand-in for Welletec.Pilot.VisualElements' FileTypeDescription (the maker's library is not available):
// plain, the shell's file-type icons are not part of the stand-in, so Icon is null.
using System.Windows.Media;

namespace Welletec.Pilot.VisualElements.Tools
{
    public class FileTypeDescription
    {
        private FileTypeDescription()
        {
        }

        public ImageSource Icon => null;

        public static FileTypeDescription GetFileTypeDescription(string path)
        {
            return new FileTypeDescription();
        }
    }
}
