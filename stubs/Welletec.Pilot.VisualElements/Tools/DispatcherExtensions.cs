// Stand-in for Welletec.Pilot.VisualElements' Dispatcher.RunAsync extension (the maker's library is not
// available): queues the action on the dispatcher.
using System;
using System.Windows.Threading;

namespace Welletec.Pilot.VisualElements.Tools
{
    public static class DispatcherExtensions
    {
        public static DispatcherOperation RunAsync(this Dispatcher dispatcher, Action action,
            DispatcherPriority priority = DispatcherPriority.Normal)
        {
            return dispatcher.BeginInvoke(action, priority);
        }
    }
}
