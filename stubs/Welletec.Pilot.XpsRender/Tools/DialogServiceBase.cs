// Stand-in for Welletec.Pilot.XpsRender's DialogServiceBase (the maker's library is not available):
// the renderer's own dialog service, bound to the UI thread dispatcher. Plain stand-in.
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.Tools
{
    public class DialogServiceBase
    {
        public DialogServiceBase(IContextThreadDispatcher dispatcher)
        {
        }
    }
}
