// Stand-in for Welletec.Pilot.Common.Pdf's PdfPassword (the maker's PDF library is not available):
// tells whether a PDF needs a password to be opened, and whether a given password opens it, by opening
// the document with PdfPig, which checks the password as user or owner password.
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Exceptions;

namespace Welletec.Pilot.Common.Pdf
{
    public static class PdfPassword
    {
        /// <summary>
        /// True when the document is encrypted and the password (null for none) opens it neither as
        /// user nor as owner password. A file that is not encrypted never needs one; a file that can't
        /// be read is left to the viewer to report.
        /// </summary>
        public static bool IsRequired(string filePath, string password)
        {
            try
            {
                using (PdfDocument.Open(filePath, new ParsingOptions { Password = password }))
                {
                    return false;
                }
            }
            catch (PdfDocumentEncryptedException)
            {
                return true;
            }
            catch (PdfDocumentFormatException)
            {
                return false;
            }
        }
    }
}
