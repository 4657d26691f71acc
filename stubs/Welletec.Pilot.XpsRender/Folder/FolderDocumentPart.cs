// Stand-in for Welletec.Pilot.XpsRender's FolderDocumentPart (the maker's library is not available):
// one file of a folder document and the pages it covers (FirstPage counted from 0).
using System.Collections.Generic;
using System.Windows;

namespace Welletec.Pilot.XpsRender.Folder
{
    public class FolderDocumentPart
    {
        public FolderDocumentPart(string filePath, int firstPage, IReadOnlyList<Size> pageSizes)
        {
            FilePath = filePath;
            FirstPage = firstPage;
            PageSizes = pageSizes;
        }

        public string FilePath { get; }

        public int FirstPage { get; }

        public int PageCount => PageSizes.Count;

        /// <summary>
        /// Page sizes in 1/96 inch.
        /// </summary>
        public IReadOnlyList<Size> PageSizes { get; }
    }
}
