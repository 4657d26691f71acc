using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF.Tests
{
    /// <summary>
    /// Test double of a document tab as the file save manager sees it: the opened file, its context
    /// and the title the manager sets.
    /// </summary>
    internal class ContentHostDouble : ISavableContentHost
    {
        public string File;
        public DocumentContext Context;
        public string Title;

        public bool IsConvertedFile { get; set; }
        public string GetCurrentOpenedFile() => File;
        public void SetCurrentDocumentTitle(string filePath) => Title = filePath;
        public DocumentContext GetCurrentDocumentContext() => Context;
    }
}
