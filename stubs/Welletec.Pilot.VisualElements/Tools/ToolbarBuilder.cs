// Stand-in for Welletec.Pilot.VisualElements' ToolbarBuilder (the maker's library is not available):
// adds buttons and separators to a toolbar item collection, in order.
using System.Collections.Generic;
using System.Windows.Input;

namespace Welletec.Pilot.VisualElements.Tools
{
    public class ToolbarBuilder
    {
        private readonly ICollection<IToolbarItem> _items;

        public ToolbarBuilder(ICollection<IToolbarItem> items)
        {
            _items = items;
        }

        public ToolbarItemBuilder AddButtonItem(string name)
        {
            var item = new ToolbarItem(null) { AutomationId = name };
            _items.Add(item);
            return new ToolbarItemBuilder(item);
        }

        public void AddSeparator()
        {
            _items.Add(new ToolbarSeparator());
        }
    }

    public class ToolbarItemBuilder
    {
        private readonly ToolbarItem _item;

        public ToolbarItemBuilder(ToolbarItem item)
        {
            _item = item;
        }

        public ToolbarItemBuilder WithCommand(ICommand command)
        {
            _item.Command = command;
            return this;
        }

        public ToolbarItemBuilder WithShowCaption(bool showCaption)
        {
            _item.ShowCaption = showCaption;
            return this;
        }
    }
}
