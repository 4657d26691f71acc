// Stand-in for Welletec.Pilot.Common's FastSmartWeakEventThreadSafe<T> (the maker's library is not
// available): a thread-safe list of event handlers that Raise invokes in the order they were added.
// The handlers are held strongly; weak references are not needed by the program.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Welletec.Pilot.Common
{
    public class FastSmartWeakEventThreadSafe<T> where T : class
    {
        private readonly object _sync = new object();
        private readonly List<Delegate> _handlers = new List<Delegate>();

        public FastSmartWeakEventThreadSafe()
        {
            if (!typeof(Delegate).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("T must be a delegate type.");
        }

        public void Add(T handler)
        {
            if (handler == null)
                return;
            lock (_sync)
            {
                _handlers.Add((Delegate)(object)handler);
            }
        }

        public void Remove(T handler)
        {
            if (handler == null)
                return;
            var target = (Delegate)(object)handler;
            lock (_sync)
            {
                // Removes the last matching subscription, as event removal does.
                var index = _handlers.FindLastIndex(h => h.Equals(target));
                if (index >= 0)
                    _handlers.RemoveAt(index);
            }
        }

        public void Raise(object sender, EventArgs e)
        {
            Delegate[] handlers;
            lock (_sync)
            {
                handlers = _handlers.ToArray();
            }
            // Handlers run outside the lock, so a handler may add or remove handlers.
            foreach (var handler in handlers)
            {
                try
                {
                    handler.DynamicInvoke(sender, e);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    // The handler's own exception is passed on, not the reflection wrapper.
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
