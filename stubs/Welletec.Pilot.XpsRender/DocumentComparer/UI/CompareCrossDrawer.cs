// Stand-in for Welletec.Pilot.DocumentComparer's CompareCrossDrawer (the maker's library is not
// available): draws the cross-hair that links both sides. Plain stand-in.
using System.Windows.Documents;

namespace Welletec.Pilot.DocumentComparer.UI
{
    public class CompareCrossDrawer
    {
        public CompareCrossDrawer(AdornerLayer adornerLayer)
        {
        }
    }
}
