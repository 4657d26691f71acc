// Stand-in for CryptoProvider.CryptoAPI.Common's SignatureValidatorFactory (the maker's library is not
// available): makes the validator of a detached CMS signature over the given content.
namespace CryptoProvider.CryptoAPI.Common.SignatureValidators
{
    public static class SignatureValidatorFactory
    {
        /// <summary>
        /// Every CAdES level is checked by the same CMS validator: the signature and the signer's
        /// certificate; time-stamps and revocation data are not checked.
        /// </summary>
        public static SignatureValidator GetValidator(CadesLevel cadesLevel, byte[] signature, byte[] content)
        {
            return new SignatureValidator(signature, content);
        }
    }
}
