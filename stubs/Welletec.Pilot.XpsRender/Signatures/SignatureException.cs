// Stand-in for Welletec.Pilot.XpsRender's SignatureException (the maker's library is not
// available): thrown when signatures cannot be written into a document.
using System;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class SignatureException : Exception
    {
        public SignatureException(string message)
            : base(message)
        {
        }
    }
}
