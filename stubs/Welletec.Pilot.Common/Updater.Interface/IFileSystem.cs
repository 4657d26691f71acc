// Stand-in for Welletec.Pilot.Updater.Interface's IFileSystem (the maker's library is not available):
// the file operations the updater uses.
using System.IO;

namespace Welletec.Pilot.Updater.Interface
{
    public interface IFileSystem
    {
        string CombinePath(string path1, string path2);

        string CombinePath(string path1, string path2, string path3);

        string CombinePath(params string[] values);

        bool IsFileExists(string path);

        bool IsDirectoryExists(string path);

        Stream CreateFile(string path);

        DirectoryInfo CreateDirectory(string path);

        void DeleteFile(string path);

        void DeleteDirectory(string path);

        string[] GetUpdatePackageFileNames(string path);

        void RenameFile(string oldName, string newName);
    }
}
