// Stand-in for Welletec.Pilot.XpsMerger's NodeBase (the maker's library is not available): a node of
// a tree (title, icon, parent, children, expanded state). The icon is an ImageSource in the program;
// it is kept as object so the node needs no WPF assembly.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Welletec.Pilot.XpsMerger.ViewModels
{
    public abstract class NodeBase : INotifyPropertyChanged
    {
        private string _title;
        private object _icon;
        private bool _showChildren;

        protected NodeBase(Guid id)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get => _title;
            set { _title = value; OnPropertyChanged(); }
        }

        public object Icon
        {
            get => _icon;
            set { _icon = value; OnPropertyChanged(); }
        }

        public NodeBase Parent { get; private set; }

        public ObservableCollection<NodeBase> Children { get; } = new ObservableCollection<NodeBase>();

        /// <summary>
        /// Whether the children are shown (the node is expanded).
        /// </summary>
        public bool ShowChildren
        {
            get => _showChildren;
            set { _showChildren = value; OnPropertyChanged(); }
        }

        public void AddChild(NodeBase child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
