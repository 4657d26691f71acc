// Stand-in for Welletec.Pilot.XpsRender's DefaultHandlerReciever (the maker's library is not
// available): the host's receiver of renderer handlers when it has none of its own.
namespace Welletec.Pilot.XpsRender.External
{
    public class DefaultHandlerReciever
    {
    }
}
