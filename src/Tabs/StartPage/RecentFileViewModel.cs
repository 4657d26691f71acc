/*
 * Describes one recent-file entry. Name and folder come from the path, the icon is a folder icon
 * when the path is an existing directory and the file-type icon otherwise, and OpenCommand passes
 * the path to the shell's OpenFile.
 */
using Welletec.Pilot.Theme;
using Welletec.Pilot.VisualElements.Tools;
using Microsoft.Practices.Prism.Commands;
using System.IO;
using System.Windows.Media;

namespace Welletec.Pilot.PilotPDF.Tabs.StartPage
{
    public class RecentFileViewModel
    {
        public RecentFileViewModel(string path, MainViewModel shell)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
            Folder = System.IO.Path.GetDirectoryName(path);

            // The directory check runs once, at construction; the icon does not change afterwards.
            Icon = Directory.Exists(path) ? Icons.Instance.OpenFolderIcon : FileTypeDescription.GetFileTypeDescription(path).Icon;

            OpenCommand = new DelegateCommand(() => shell.OpenFile(path));
        }

        public string Path { get; }

        public string Name { get; }

        public string Folder { get; }

        public ImageSource Icon { get; }

        public DelegateCommand OpenCommand { get; }
    }
}
