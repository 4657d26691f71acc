/*
 * Exposes the open file's path, document context and title setter, plus whether it was converted.
 */
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF
{
    public interface ISavableContentHost
    {
        bool IsConvertedFile { get; set; }

        string GetCurrentOpenedFile();

        void SetCurrentDocumentTitle(string filePath);

        DocumentContext GetCurrentDocumentContext();
    }
}
