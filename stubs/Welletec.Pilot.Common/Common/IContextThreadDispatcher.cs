// Stand-in for Welletec.Pilot.Common's IContextThreadDispatcher (the maker's library is not available):
// runs actions on the thread a context (the UI) belongs to.
using System;

namespace Welletec.Pilot.Common
{
    public interface IContextThreadDispatcher
    {
        void Invoke(Action action);

        void BeginInvoke(Action action);
    }
}
