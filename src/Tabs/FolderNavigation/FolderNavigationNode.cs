/*
 * A tree node for a folder or a file that covers a range of pages. The range starts empty
 * (FirstPage int.MaxValue, LastPage int.MinValue), and each AddPages widens it and every
 * ancestor's range through the recursive Parent call.
 */
using Welletec.Pilot.XpsMerger.ViewModels;
using System;
using System.Windows.Media;

namespace Welletec.Pilot.PilotPDF.Tabs.FolderNavigation
{
    internal class FolderNavigationNode : NodeBase
    {
        public FolderNavigationNode(string title, ImageSource icon, string path) : base(Guid.NewGuid())
        {
            Title = title;
            Icon = icon;
            Path = path;
            FirstPage = int.MaxValue;
            LastPage = int.MinValue;
        }

        public string Path { get; }

        public int FirstPage { get; private set; }

        public int LastPage { get; private set; }

        /// <summary>
        /// False while the range is still empty, because FirstPage is then greater than LastPage.
        /// </summary>
        public bool Contains(int page) => page >= FirstPage && page <= LastPage;

        public void AddPages(int firstPage, int lastPage)
        {
            FirstPage = Math.Min(FirstPage, firstPage);
            // For example, a file with pages 5–9 and a sibling with pages 10–12 widen their parent
            // to 5–12.
            LastPage = Math.Max(LastPage, lastPage);

            (Parent as FolderNavigationNode)?.AddPages(firstPage, lastPage);
        }
    }
}
