// Stand-in for Welletec.Pilot.XpsMerger's IComposedDocumentReceiver (the maker's library is not
// available): a host that takes the composed document back.
namespace Welletec.Pilot.XpsMerger
{
    public interface IComposedDocumentReceiver
    {
    }
}
