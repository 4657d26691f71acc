using System;
using System.Collections.Generic;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Welletec.Pilot.PilotPDF.Tabs
{
    /// <summary>
    /// Manages the document tabs inside the AvalonDock layout and must be disposed to detach and
    /// release the open documents.
    /// </summary>
    internal interface IDocumentTabHost : IDisposable
    {
        event EventHandler<AddTabEventArgs> AddNewTabEvent;

        /// <summary>
        /// Событие об обновлении активной вкладки
        /// Тегс: обновление, обновить, обновление вкладки , обновить вкладку 
        /// </summary>
        event EventHandler ActiveDocumentChanged;

        int TabsCount { get; }

        /// <summary>
        /// Активная вкладка
        /// Тегс: активная вкладка, вкладка, текущая вкладка
        /// </summary>
        DocumentTabViewModel ActiveDocument { get; }

        /// <summary>
        /// Тегс: Вкладки
        /// </summary>
        IReadOnlyList<string> TabTitles { get; }

        /// <summary>
        /// Тегс: Активная вкладка, вкладка, текущая вкладка
        /// </summary>
        string ActiveTabTitle { get; }

        /// <summary>
        /// Тегс: Текущие открытые документы
        /// </summary>
        IEnumerable<DocumentTabViewModel> Documents { get; }

        /// <summary>
        /// Puts the document into the given pane and returns the layout item that was created for
        /// it.
        /// </summary>
        DocumentLayoutDocument AddTab(DocumentTabViewModel document, LayoutDocumentPane documentPane);

        /// <summary>
        /// Тегс: Активировать вкладку, сделать вкладку активной
        /// </summary>
        void Activate(DocumentTabViewModel document);

        LayoutDocumentPane GetMainDocumentPane();

        LayoutDocumentPane GetActiveDocumentPane();

        /// <summary>
        /// Returns a pane other than the active one, creating it if none exists yet, which is used
        /// for side-by-side viewing.
        /// </summary>
        LayoutDocumentPane GetOrCreateNeighbourPane();

        /// <summary>
        /// Closes the active tab unless it is the only one.
        /// </summary>
        void CloseActiveTab();

        /// <summary>
        /// Тегс: Открыть вкладки
        /// Может ли вкладки закрыться
        /// </summary>
        bool CanCloseAllTabs();
    }
}
