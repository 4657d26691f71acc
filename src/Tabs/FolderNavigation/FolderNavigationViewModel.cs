/*
 * Builds a folder tree from a FolderDocument's parts. The root node stands for the folder,
 * intermediate folder nodes are created on demand, and file nodes carry page ranges that widen
 * their ancestors. Selection and the shown page are synchronised in both directions. Select raises
 * PageRequested to move to a node's first page unless the shown page already lies inside it.
 * FollowPage selects the file node holding the page and expands its ancestors. Toolbar commands
 * expand or collapse the whole tree and raise OpenRequested with the selected node's path.
 */
using Welletec.Pilot.Theme;
using Welletec.Pilot.Theme.Controls;
using Welletec.Pilot.VisualElements.Tools;
using Welletec.Pilot.XpsMerger.ViewModels;
using Welletec.Pilot.XpsRender.Folder;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Welletec.Pilot.PilotPDF.Tabs.FolderNavigation
{
    public class FolderNavigationViewModel : PropertyChangedBase
    {
        private readonly FolderNavigationNode _rootNode;
        /// <summary>
        /// Holds only file nodes, in part order, for FollowPage to search; folder nodes are not
        /// included.
        /// </summary>
        private readonly List<FolderNavigationNode> _fileNodes = new List<FolderNavigationNode>();
        private readonly ObservableCollection<IToolbarItem> _toolbarItems = new ObservableCollection<IToolbarItem>();
        private NodeBase _selectedNode;
        /// <summary>
        /// The page most recently given to FollowPage; it starts at 0.
        /// </summary>
        private int _shownPage;

        public FolderNavigationViewModel(FolderDocument document)
        {
            _rootNode = new FolderNavigationNode(Path.GetFileName(document.FolderPath), null, document.FolderPath);
            Build(document);

            ExpandAllCommand = new DelegateCommand(() => ShowChildren(_rootNode, true))
            {
                Caption = Properties.Resources.FolderExpandAll,
                Hint = Properties.Resources.FolderExpandAll,
                Icon = Icons.Instance.ExpandAllIcon
            };
            CollapseAllCommand = new DelegateCommand(() => ShowChildren(_rootNode, false))
            {
                Caption = Properties.Resources.FolderCollapseAll,
                Hint = Properties.Resources.FolderCollapseAll,
                Icon = Icons.Instance.CollapseAllIcon
            };

            // Enabled only when the selection is a FolderNavigationNode; the SelectedNode setter
            // re-queries this.
            OpenInNewTabCommand = new DelegateCommand(OpenSelectedInNewTab, () => SelectedItem != null)
            {
                Caption = Properties.Resources.FolderOpenInNewTab,
                Hint = Properties.Resources.FolderOpenInNewTabHint,
                Icon = Icons.Instance.OpenWithIcon
            };

            // Runs after the commands are created, because the toolbar binds to them.
            FillToolbar();
        }

        public event EventHandler<int> PageRequested;

        public event EventHandler<string> OpenRequested;

        public DelegateCommand ExpandAllCommand { get; }

        public DelegateCommand CollapseAllCommand { get; }

        public DelegateCommand OpenInNewTabCommand { get; }

        public ObservableCollection<IToolbarItem> ToolbarItems => _toolbarItems;

        public NodeBase RootNode => _rootNode;

        public NodeBase SelectedNode
        {
            get => _selectedNode;
            set
            {
                _selectedNode = value;
                NotifyOfPropertyChange(nameof(SelectedNode));
                OpenInNewTabCommand.RaiseCanExecuteChanged();
            }
        }

        public void Select(NodeBase node)
        {
            SelectedNode = node;
            // Nodes without pages, whose FirstPage is still int.MaxValue, change the selection but
            // do not navigate.
            if (!(node is FolderNavigationNode folderNode) || folderNode.FirstPage == int.MaxValue)
            {
                return;
            }

            // For example, selecting a folder covering pages 5–12 while page 8 is shown keeps the
            // view where it is.
            if (folderNode.Contains(_shownPage))
            {
                return;
            }

            PageRequested?.Invoke(this, folderNode.FirstPage);
        }

        public void FollowPage(int page)
        {
            _shownPage = page;
            // The current selection is kept while it contains the page, so a selected folder is
            // not replaced by its file while the user scrolls inside it.
            if (SelectedNode is FolderNavigationNode folderNode && folderNode.Contains(page))
            {
                return;
            }

            // The first file node in part order wins; a page outside every file changes nothing.
            var hit = _fileNodes.FirstOrDefault(node => node.Contains(page));
            if (hit == null)
            {
                return;
            }

            ExpandParents(hit);
            // _shownPage was just set to a page that hit contains, so Select returns before
            // raising PageRequested and no navigation loop starts.
            Select(hit);
        }

        private FolderNavigationNode SelectedItem => SelectedNode as FolderNavigationNode;

        private void FillToolbar()
        {
            var builder = new ToolbarBuilder(_toolbarItems);
            builder.AddButtonItem(nameof(ExpandAllCommand)).WithCommand(ExpandAllCommand)
                .WithShowCaption(false);
            builder.AddButtonItem(nameof(CollapseAllCommand)).WithCommand(CollapseAllCommand)
                .WithShowCaption(false);
            builder.AddSeparator();
            builder.AddButtonItem(nameof(OpenInNewTabCommand)).WithCommand(OpenInNewTabCommand)
                .WithShowCaption(false);
        }

        private void OpenSelectedInNewTab()
        {
            var item = SelectedItem;
            if (item != null)
            {
                OpenRequested?.Invoke(this, item.Path);
            }
        }

        private static void ShowChildren(NodeBase node, bool show)
        {
            foreach (var child in node.Children.OfType<NodeBase>())
            {
                // Only descendants are changed, so the root stays expanded after collapse all.
                child.ShowChildren = show;
                ShowChildren(child, show);
            }
        }

        private static void ExpandParents(NodeBase node)
        {
            for (NodeBase parent = node.Parent as NodeBase; parent != null; parent = parent.Parent as NodeBase)
            {
                parent.ShowChildren = true;
            }
        }

        private void Build(FolderDocument document)
        {
            // Keys are normalized paths compared case-insensitively. The root is seeded so that
            // parts lying directly in the folder attach to it.
            var folders = new Dictionary<string, FolderNavigationNode>(StringComparer.OrdinalIgnoreCase)
            {
                {Normalize(document.FolderPath), _rootNode}
            };

            foreach (var part in document.Parts)
            {
                var parentNode = GetFolderNode(folders, Path.GetDirectoryName(part.FilePath), document.FolderPath);
                var fileNode = new FolderNavigationNode(Path.GetFileName(part.FilePath),
                    FileTypeDescription.GetFileTypeDescription(part.FilePath).Icon, part.FilePath);
                parentNode.AddChild(fileNode);
                // The last page is FirstPage + PageCount - 1: a part starting at 5 with 3 pages
                // covers 5–7.
                fileNode.AddPages(part.FirstPage, part.FirstPage + part.PageCount - 1);
                _fileNodes.Add(fileNode);
            }

            // The root is expanded here; folder nodes are expanded as GetFolderNode creates them.
            _rootNode.ShowChildren = true;
        }

        private FolderNavigationNode GetFolderNode(IDictionary<string, FolderNavigationNode> folders,
            string folderPath, string rootPath)
        {
            var key = Normalize(folderPath);
            if (folders.TryGetValue(key, out var node))
            {
                return node;
            }

            var parentPath = Path.GetDirectoryName(folderPath);
            // Recursion climbs until it reaches a known folder, the root path or a path without a
            // parent, then creates the missing levels top-down. With root "C:\r" and part
            // "C:\r\a\b\f.pdf", "a" attaches to the root and "b" to "a".
            var parent = string.IsNullOrEmpty(parentPath) || Normalize(parentPath) == Normalize(rootPath)
                ? _rootNode
                : GetFolderNode(folders, parentPath, rootPath);

            node = new FolderNavigationNode(Path.GetFileName(folderPath), Icons.Instance.FolderIcon, folderPath);
            parent.AddChild(node);
            node.ShowChildren = true;
            folders.Add(key, node);
            return node;
        }

        private static string Normalize(string path)
        {
            // Trailing separators are trimmed, so "C:\r\" and "C:\r" map to the same key.
            return string.IsNullOrEmpty(path)
                ? string.Empty
                : path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
