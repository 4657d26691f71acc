// Stand-in for Welletec.Pilot.DocumentComparer's CompareManager (the maker's library is not
// available): keeps the compare settings and the sides added to the comparison; compares nothing.
using System.Collections.Generic;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.Compare;

namespace Welletec.Pilot.DocumentComparer.Compare
{
    public class CompareManager : ICompareManager
    {
        private readonly object _lock = new object();
        private readonly List<IComparableRender> _renders = new List<IComparableRender>();

        public CompareManager(PageAnalyzer pageAnalyzer, IContextThreadDispatcher dispatcher)
        {
        }

        public ICompareMode Settings { get; } = new CompareSettings();

        public bool WaitingForDocument()
        {
            lock (_lock)
                return Settings.IsEnabled && _renders.Count == 1;
        }

        public void AddToCompare(IComparableRender render)
        {
            lock (_lock)
                _renders.Add(render);
        }

        public void ExitFromCompareMode()
        {
            lock (_lock)
                _renders.Clear();
            Settings.IsEnabled = false;
        }

        public void RestartCompare()
        {
        }
    }
}
