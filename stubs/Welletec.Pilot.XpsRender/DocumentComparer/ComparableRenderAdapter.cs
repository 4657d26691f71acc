// Stand-in for Welletec.Pilot.DocumentComparer's ComparableRenderAdapter (the maker's library is not
// available): makes a preview one side of a comparison. Plain stand-in.
using Welletec.Pilot.Common;
using Welletec.Pilot.DocumentComparer.OverlayEngine;
using Welletec.Pilot.DocumentComparer.UI;
using Welletec.Pilot.XpsRender;

namespace Welletec.Pilot.DocumentComparer
{
    public class ComparableRenderAdapter : IComparableRender
    {
        public ComparableRenderAdapter(XpsRenderViewModel renderViewModel, DifferenceDrawer differenceDrawer,
            CompareCrossDrawer crossDrawer, IContextThreadDispatcher dispatcher)
        {
        }

        public void OnDocumentShown()
        {
        }

        public void Dispose()
        {
        }
    }
}
