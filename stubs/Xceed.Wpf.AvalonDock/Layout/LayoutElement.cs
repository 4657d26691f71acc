// Stand-in for Xceed.Wpf.AvalonDock's LayoutElement (the maker's library is not available):
// base of the layout model; knows its parent and can walk its descendants.
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public abstract class LayoutElement : DependencyObject
    {
        public LayoutElement Parent { get; set; }

        internal virtual IEnumerable<LayoutElement> ChildElements => Enumerable.Empty<LayoutElement>();

        internal LayoutRoot Root
        {
            get
            {
                LayoutElement element = this;
                while (element != null && !(element is LayoutRoot))
                    element = element.Parent;
                return (LayoutRoot)element;
            }
        }

        /// <summary>
        /// All elements below this one, depth first.
        /// </summary>
        public IEnumerable<LayoutElement> Descendents()
        {
            foreach (var child in ChildElements)
            {
                yield return child;
                foreach (var descendent in child.Descendents())
                    yield return descendent;
            }
        }
    }
}
