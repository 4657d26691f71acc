// Stand-in for Welletec.Pilot.XpsRender's SignatureHandler (the maker's library is not available):
// the renderer's signing driver. Plain stand-in.
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class SignatureHandler
    {
        public SignatureHandler(DialogServiceBase dialogService)
        {
        }
    }
}
