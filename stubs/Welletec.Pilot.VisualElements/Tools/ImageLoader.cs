// Stand-in for Welletec.Pilot.VisualElements' ImageLoader (the maker's library is not available):
// loads an image resource of the named assembly through its pack URI at the given pixel width;
// null when it cannot be loaded.
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Welletec.Pilot.VisualElements.Tools
{
    public static class ImageLoader
    {
        public static ImageSource LoadIcon(string assemblyName, string path, int size)
        {
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri($"pack://application:,,,/{assemblyName};component/{path}", UriKind.Absolute);
                image.DecodePixelWidth = size;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
