// Stand-in for Welletec.Pilot.XpsRender's SignResult (the maker's library is not available): the
// outcome of writing signatures into a document.
namespace Welletec.Pilot.XpsRender.Signatures
{
    public enum SignResult
    {
        Success,
        Warning,
        Error
    }
}
