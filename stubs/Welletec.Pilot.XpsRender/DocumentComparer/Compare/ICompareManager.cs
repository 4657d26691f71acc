// Stand-in for Welletec.Pilot.DocumentComparer's ICompareManager (the maker's library is not
// available): runs a comparison of two documents.
using Welletec.Pilot.XpsRender.Compare;

namespace Welletec.Pilot.DocumentComparer.Compare
{
    public interface ICompareManager
    {
        ICompareMode Settings { get; }

        /// <summary>
        /// True while comparing is on and only the first side has been added.
        /// </summary>
        bool WaitingForDocument();

        void AddToCompare(IComparableRender render);

        void ExitFromCompareMode();

        void RestartCompare();
    }
}
