// Stand-in for Welletec.Pilot.DataClasses' INObject and Md5 (the maker's library is not available):
// named in the renderer's signature factory; the viewer has no data objects.
namespace Welletec.Pilot.DataClasses
{
    public interface INObject
    {
    }

    public class Md5
    {
    }
}
