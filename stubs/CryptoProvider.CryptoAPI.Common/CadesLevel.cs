// Stand-in for CryptoProvider.CryptoAPI.Common's CadesLevel (the maker's library is not available):
// the CAdES form of a signature, numbered 0..8 so the caller can map it onto CadesType by value.
namespace CryptoProvider.CryptoAPI.Common
{
    public enum CadesLevel
    {
        Unknown = 0,
        Bes = 1,
        Epes = 2,
        T = 3,
        C = 4,
        X = 5,
        XLong = 6,
        XLongType1 = 7,
        A = 8
    }
}
