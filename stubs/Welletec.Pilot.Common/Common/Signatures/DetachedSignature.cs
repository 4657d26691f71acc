// Stand-in for Welletec.Pilot.Common.Signatures' DetachedSignature (the maker's library is not
// available): the bytes (DER) of one detached CMS/PKCS#7 signature.
using System;

namespace Welletec.Pilot.Common.Signatures
{
    public class DetachedSignature
    {
        private readonly byte[] _data;

        public DetachedSignature(byte[] data)
        {
            _data = SignatureBytes.ToDer(data);
        }

        /// <summary>
        /// The signature's DER bytes in base64.
        /// </summary>
        public string ToBase64()
        {
            return Convert.ToBase64String(_data);
        }
    }
}
