// Stand-in for Welletec.Pilot.XpsRender's DummyClientCommandProvider (the maker's library is not
// available): provides no client commands.
namespace Welletec.Pilot.XpsRender.External
{
    public class DummyClientCommandProvider
    {
    }
}
