// Stand-in for Welletec.Pilot.ClientCore's ContextDispatcher (the maker's library is not available):
// an IContextThreadDispatcher over a WPF Dispatcher.
using System;
using System.Windows.Threading;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Utils;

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
            _dispatcher.RunSync(action);
        }

        public void BeginInvoke(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }
    }
}
