// Stand-in for Xceed.Wpf.AvalonDock's LayoutRoot (the maker's library is not available):
// top of the layout model; holds the root panel and tracks the active content.
using System.Collections.Generic;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty(nameof(RootPanel))]
    public class LayoutRoot : LayoutElement
    {
        private LayoutPanel _rootPanel;
        private LayoutContent _activeContent;

        public LayoutPanel RootPanel
        {
            get { return _rootPanel; }
            set
            {
                if (_rootPanel != null && _rootPanel.Parent == this)
                    _rootPanel.Parent = null;
                _rootPanel = value;
                if (_rootPanel != null)
                    _rootPanel.Parent = this;
            }
        }

        internal DockingManager Manager { get; set; }

        /// <summary>
        /// Internal in this stub, whereas AvalonDock's LayoutRoot exposes ActiveContent as a public
        /// property.
        /// </summary>
        internal LayoutContent ActiveContent
        {
            get { return _activeContent; }
            set
            {
                if (_activeContent == value)
                    return;
                var previous = _activeContent;
                _activeContent = value;
                if (previous != null)
                    previous.IsActive = false;
                if (value != null)
                    value.IsActive = true;
                Manager?.OnLayoutActiveContentChanged();
            }
        }

        internal override IEnumerable<LayoutElement> ChildElements
        {
            get
            {
                if (_rootPanel != null)
                    yield return _rootPanel;
            }
        }
    }
}
