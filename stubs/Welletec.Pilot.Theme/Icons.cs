// Stand-in for Welletec.Pilot.Theme's Icons (the maker's library is not available):
// plain, the theme's images are not part of the stand-in, so every icon is null.
using System.Windows.Media;

namespace Welletec.Pilot.Theme
{
    public class Icons
    {
        public static Icons Instance { get; } = new Icons();

        private Icons()
        {
        }

        public ImageSource AttachDocumentIcon => null;

        public ImageSource ByPagesModeIcon => null;

        public ImageSource CollapseAllIcon => null;

        public ImageSource CompareWithIcon => null;

        public ImageSource ExpandAllIcon => null;

        public ImageSource FolderIcon => null;

        public ImageSource FullScreenExitIcon => null;

        public ImageSource FullScreenIcon => null;

        public ImageSource LicenseAddIcon => null;

        public ImageSource ManualModeIcon => null;

        public ImageSource NetworkIcon => null;

        public ImageSource OpenFolderIcon => null;

        public ImageSource OpenWithIcon => null;

        public ImageSource OverlayModeIcon => null;

        public ImageSource SaveIcon => null;

        public ImageSource TextModeIcon => null;

        public ImageSource XpsMergerIcon => null;
    }
}
