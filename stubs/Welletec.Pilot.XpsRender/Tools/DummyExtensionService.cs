// Stand-in for Welletec.Pilot.XpsRender's DummyExtensionService (the maker's library is not
// available): the extension service of a host without extensions. Plain stand-in.
namespace Welletec.Pilot.XpsRender.Tools
{
    public class DummyExtensionService
    {
        public DummyExtensionService(bool isEnabled)
        {
        }
    }
}
