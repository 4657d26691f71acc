/*
 * Loads images embedded in this assembly under the Welletec.Pilot.PilotPDF.Images prefix and
 * returns their bytes.
 */
using System.IO;

namespace Welletec.Pilot.PilotPDF.Tools
{
    internal static class IconsLoader
    {
        /// <summary>
        /// Throws if the named resource is not embedded under Welletec.Pilot.PilotPDF.Images.
        /// </summary>
        public static byte[] LoadIcon(string resourceName)
        {
            using (Stream input = typeof(IconsLoader).Assembly.GetManifestResourceStream(@"Welletec.Pilot.PilotPDF.Images." + resourceName))
            {
                return ReadBytes(input);
            }
        }

        /// <summary>
        /// Reads the resource again on each access and returns a new array every time.
        /// </summary>
        public static byte[] DocumentRemarkIcon => LoadIcon("documentRemark16.png");

        private static byte[] ReadBytes(Stream input)
        {
            using (var ms = new MemoryStream())
            {
                // Copies the whole resource stream into memory before the array is taken.
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
