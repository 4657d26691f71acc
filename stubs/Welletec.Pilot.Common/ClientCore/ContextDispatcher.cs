// Stand-in for Welletec.Pilot.ClientCore's ContextDispatcher (the maker's library is not available):
// an IContextThreadDispatcher over a WPF Dispatcher.
using System;
using System.Windows.Threading;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.ClientCore
{
    public class ContextDispatcher : IContextThreadDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public ContextDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        }

        public void Invoke(Action action)
        {
            if (_dispatcher.CheckAccess())
                action();
            else
                _dispatcher.Invoke(action);
        }

        public void BeginInvoke(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }
    }
}
