// Stand-in for Welletec.Pilot.XpsRender's FolderDocument (the maker's library is not available): the
// documents of a folder joined into one, part after part.
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Welletec.Pilot.XpsRender.Folder
{
    public class FolderDocument
    {
        public FolderDocument(string folderPath, IReadOnlyList<FolderDocumentPart> parts)
        {
            FolderPath = folderPath;
            Parts = parts;
        }

        public string FolderPath { get; }

        public IReadOnlyList<FolderDocumentPart> Parts { get; }

        public int PageCount => Parts.Sum(part => part.PageCount);

        public IEnumerable<Size> PageSizes => Parts.SelectMany(part => part.PageSizes);

        /// <summary>
        /// The part holding the page (counted from 0), or null.
        /// </summary>
        public FolderDocumentPart FindPart(int page)
        {
            return Parts.FirstOrDefault(part => page >= part.FirstPage && page < part.FirstPage + part.PageCount);
        }
    }
}
