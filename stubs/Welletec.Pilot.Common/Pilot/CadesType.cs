// Stand-in for the maker's CadesType (its library is not available): the CAdES form of a signature.
// The numbers 0..8 match the crypto library's CadesLevel one to one. It sits in the root namespace
// Welletec.Pilot because the program uses it both in Signature/Crypto/DetachedSignatureVerifier.cs
// (which imports Welletec.Pilot.SDK) and in Signature/ViewerSignatureRequestManager.cs (which does
// not): only a namespace enclosing both files makes both compile.
namespace Welletec.Pilot
{
    public enum CadesType
    {
        None = 0,
        CadesBes = 1,
        CadesEpes = 2,
        CadesT = 3,
        CadesC = 4,
        CadesX = 5,
        CadesXLong = 6,
        CadesXLongType1 = 7,
        CadesA = 8
    }
}
