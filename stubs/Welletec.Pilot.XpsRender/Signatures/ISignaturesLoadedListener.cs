// Stand-in for Welletec.Pilot.XpsRender's ISignaturesLoadedListener (the maker's library is not
// available): the signature panel's side, told about signatures read and added.
using System.Collections.Generic;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public interface ISignaturesLoadedListener
    {
        void OnSignaturesLoaded(IReadOnlyList<SignatureDisplayParams> signatures);

        void ReadAndCheckSignatures();

        void OnSignatureAdded(SignatureDisplayParams signature);
    }
}
