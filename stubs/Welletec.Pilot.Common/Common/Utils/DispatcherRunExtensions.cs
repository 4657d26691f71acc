// Stand-in for Welletec.Pilot.Common.Utils' Dispatcher extensions RunSync and SubscribeShutdownStarted
// (the maker's library is not available).
using System;
using System.Windows.Threading;

namespace Welletec.Pilot.Common.Utils
{
    public static class DispatcherRunExtensions
    {
        /// <summary>
        /// Runs the action on the dispatcher's thread and waits for it.
        /// </summary>
        public static void RunSync(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }

        /// <summary>
        /// Calls the action with the target when the dispatcher starts shutting down.
        /// </summary>
        public static void SubscribeShutdownStarted<T>(this Dispatcher dispatcher, T target, Action<T> action)
        {
            dispatcher.ShutdownStarted += (sender, args) => action(target);
        }
    }
}
