// Stand-in for Welletec.Pilot.XpsRender's SignatureCheckResult (the maker's library is not
// available): the outcome of checking one signature.
namespace Welletec.Pilot.XpsRender.Signatures
{
    public enum SignatureCheckResult
    {
        Valid,
        CryptographicallyIncorrectSignature
    }
}
