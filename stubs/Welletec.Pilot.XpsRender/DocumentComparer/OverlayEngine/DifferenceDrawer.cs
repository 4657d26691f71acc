// Stand-in for Welletec.Pilot.DocumentComparer's DifferenceDrawer (the maker's library is not
// available): draws found differences onto a viewer's adorner layers. Plain stand-in.
using System.Windows.Documents;

namespace Welletec.Pilot.DocumentComparer.OverlayEngine
{
    public class DifferenceDrawer
    {
        public DifferenceDrawer(AdornerLayer overlayLayer, AdornerLayer animationLayer, AdornerLayer selectionLayer)
        {
        }
    }
}
