// Stand-in for Welletec.Pilot.VisualElements' ToolbarItem and toolbar separator (the maker's library is not
// available): a toolbar button holding its command and display options.
using System.Windows.Input;

namespace Welletec.Pilot.VisualElements.Tools
{
    public class ToolbarItem : IToolbarItem
    {
        public ToolbarItem(ICommand command)
        {
            Command = command;
        }

        public string AutomationId { get; set; }

        public ICommand Command { get; set; }

        public bool ShowCaption { get; set; } = true;
    }

    public class ToolbarSeparator : IToolbarItem
    {
    }
}
