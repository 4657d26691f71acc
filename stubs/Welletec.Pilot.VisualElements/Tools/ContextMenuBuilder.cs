// Stand-in for Welletec.Pilot.VisualElements' context menu builder (the maker's library is not available):
// adds menu items, checkable items, separators and submenus to a WPF item collection, in order.
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welletec.Pilot.VisualElements.Tools
{
    public class ContextMenuBuilder : IContextMenuBuilder
    {
        private readonly ItemCollection _items;

        public ContextMenuBuilder(ItemCollection items)
        {
            _items = items;
        }

        public IContextMenuItemBuilder AddItem(string name)
        {
            var item = new MenuItem { Header = name };
            _items.Add(item);
            return new ItemBuilder(item);
        }

        public IContextMenuItemBuilder AddCheckableItem(string name)
        {
            var builder = AddItem(name);
            ((ItemBuilder)builder).Item.IsCheckable = true;
            return builder;
        }

        public void AddSeparator()
        {
            _items.Add(new Separator());
        }

        private class ItemBuilder : IContextMenuItemBuilder
        {
            public ItemBuilder(MenuItem item)
            {
                Item = item;
            }

            public MenuItem Item { get; }

            public IContextMenuItemBuilder WithHeader(string header)
            {
                Item.Header = header;
                return this;
            }

            public IContextMenuItemBuilder WithAutomationId(string automationId)
            {
                AutomationProperties.SetAutomationId(Item, automationId);
                return this;
            }

            public IContextMenuItemBuilder WithIsChecked(bool isChecked)
            {
                Item.IsChecked = isChecked;
                return this;
            }

            public IContextMenuItemBuilder WithCommand(ICommand command)
            {
                Item.Command = command;
                return this;
            }

            public IContextMenuBuilder CreateSubMenu()
            {
                return new ContextMenuBuilder(Item.Items);
            }
        }
    }
}
