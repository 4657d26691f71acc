// Stand-in for Welletec.Pilot.Common's FileExtensionHelper (the maker's library is not available):
// tells document kinds apart by the file's extension (case-insensitive).
using System;
using System.IO;
using System.Linq;
using Welletec.Pilot.Common.Signatures;

namespace Welletec.Pilot.Common
{
    public static class FileExtensionHelper
    {
        private static readonly string[] GraphicExtensions = { ".png", ".tif", ".tiff", ".bmp", ".jpg", ".jpeg" };

        public static bool IsPdfAlike(this string filePath)
        {
            return HasExtension(filePath, ".pdf");
        }

        public static bool IsXpsAlike(this string filePath)
        {
            return HasExtension(filePath, ".xps");
        }

        public static bool IsOxpsAlike(this string filePath)
        {
            return HasExtension(filePath, ".oxps");
        }

        public static bool IsXpsOrPdfAlike(this string filePath)
        {
            return IsXpsAlike(filePath) || IsPdfAlike(filePath);
        }

        public static bool IsGraphicFile(this string filePath)
        {
            return GraphicExtensions.Any(extension => HasExtension(filePath, extension));
        }

        public static bool IsSignatureContainerAlike(this string filePath)
        {
            return HasExtension(filePath, AttachedSignature.AttachedSignatureExtension1)
                   || HasExtension(filePath, AttachedSignature.AttachedSignatureExtension2);
        }

        private static bool HasExtension(string filePath, string extension)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;
            string actual;
            try
            {
                actual = Path.GetExtension(filePath);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return string.Equals(actual, extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
