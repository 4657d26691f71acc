// Stand-in for Xceed.Wpf.AvalonDock's LayoutGroup<T> (the maker's library is not available):
// a layout element holding its children in an observable collection and keeping their Parent set.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public abstract class LayoutGroup<T> : LayoutElement where T : class
    {
        protected LayoutGroup()
        {
            Children = new ObservableCollection<T>();
            Children.CollectionChanged += OnChildrenChanged;
        }

        public ObservableCollection<T> Children { get; }

        public event EventHandler ChildrenCollectionChanged;

        internal override IEnumerable<LayoutElement> ChildElements => Children.OfType<LayoutElement>();

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var element in e.OldItems.OfType<LayoutElement>())
                {
                    if (element.Parent == this)
                        element.Parent = null;
                }
            }
            if (e.NewItems != null)
            {
                foreach (var element in e.NewItems.OfType<LayoutElement>())
                    element.Parent = this;
            }
            ChildrenCollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
