// Stand-in for Welletec.Pilot.VisualElements' IContextMenuBuilder (the maker's library is not available):
// fluent builder of a context menu's items, as the program adds them.
using System.Windows.Input;

namespace Welletec.Pilot.VisualElements.Tools
{
    public interface IContextMenuBuilder
    {
        IContextMenuItemBuilder AddItem(string name);

        IContextMenuItemBuilder AddCheckableItem(string name);

        void AddSeparator();
    }

    public interface IContextMenuItemBuilder
    {
        IContextMenuItemBuilder WithHeader(string header);

        IContextMenuItemBuilder WithAutomationId(string automationId);

        IContextMenuItemBuilder WithIsChecked(bool isChecked);

        IContextMenuItemBuilder WithCommand(ICommand command);

        IContextMenuBuilder CreateSubMenu();
    }
}
