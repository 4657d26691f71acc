// Stand-in for Welletec.Pilot.Common's ExceptionInvoker (the maker's library is not available): the
// composer's edit model is given one; the program calls nothing on it.
namespace Welletec.Pilot.Common
{
    public class ExceptionInvoker
    {
    }
}
