// Stand-in for the compare settings of Welletec.Pilot.DocumentComparer (the maker's library is not
// available): keeps the compare mode the program sets.
using Welletec.Pilot.XpsRender.Compare;

namespace Welletec.Pilot.DocumentComparer.Compare
{
    public class CompareSettings : ICompareMode
    {
        public bool IsText { get; set; }

        public bool IsOverlay { get; set; }

        public bool IsManual { get; set; }

        public bool IsByPages { get; set; }

        public bool IsEnabled { get; set; }
    }
}
