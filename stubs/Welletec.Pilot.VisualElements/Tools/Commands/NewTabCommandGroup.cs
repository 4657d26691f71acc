// Stand-in for Welletec.Pilot.VisualElements' NewTabCommandGroup (the maker's library is not available):
// a titled group of start-page commands.
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Welletec.Pilot.VisualElements.Tools.Commands
{
    public class NewTabCommandGroup
    {
        public NewTabCommandGroup(Guid id, string title)
        {
            Id = id;
            Title = title;
        }

        public Guid Id { get; }

        public string Title { get; }

        public ObservableCollection<ICommand> Commands { get; } = new ObservableCollection<ICommand>();
    }
}
