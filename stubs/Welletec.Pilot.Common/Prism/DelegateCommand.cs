// Stand-in for the customised Prism's Microsoft.Practices.Prism.Commands.DelegateCommand (the maker's
// fork is not available): an ICommand that runs its Action, asks its Func<bool> for CanExecute and
// raises CanExecuteChanged on RaiseCanExecuteChanged, on the thread that made the command (raised from
// another thread, it is posted to that thread's SynchronizationContext); Caption, Hint and Icon are the
// fork's extras.
using System;
using System.Threading;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        private readonly Thread _thread = Thread.CurrentThread;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public string Caption { get; set; }

        public string Hint { get; set; }

        /// <summary>
        /// The image shown for the command (an ImageSource in the program); kept as object so the
        /// command needs no WPF assembly at run time.
        /// </summary>
        public object Icon { get; set; }

        public bool CanExecute()
        {
            return _canExecuteMethod == null || _canExecuteMethod();
        }

        public void Execute()
        {
            _executeMethod();
        }

        public void RaiseCanExecuteChanged()
        {
            if (_synchronizationContext != null && Thread.CurrentThread != _thread)
            {
                _synchronizationContext.Post(state => CanExecuteChanged?.Invoke(this, EventArgs.Empty), null);
                return;
            }

            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }
}
