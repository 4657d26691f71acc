// Stand-in for CryptoProvider.CryptoAPI.Common's Asn1Helper (the maker's library is not available):
// reads the CAdES level and the claimed signer role from a CMS signature's attributes with
// BouncyCastle.
using System.Collections.Generic;
using System.Linq;
using CryptoProvider.CryptoAPI.Common.SignatureValidators;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;

namespace CryptoProvider.CryptoAPI.Common
{
    public static class Asn1Helper
    {
        /// <summary>
        /// The CAdES level shown by the first signer's attributes: BES with signed attributes only,
        /// EPES with a signature policy, T with a signature time-stamp, and C, X, X-Long, X-Long
        /// type 1 and A as the unsigned attributes show them. A signature without signed attributes
        /// is Unknown. The level is read from the attributes alone, whether or not the certificate is
        /// self-signed.
        /// </summary>
        public static CadesLevel GetCadesType(byte[] signature, bool isSelfSigned)
        {
            var signer = SigningUtils.GetFirstSigner(new CmsSignedData(signature));
            var signed = signer.SignedAttributes;
            if (signed == null || signed.Count == 0)
                return CadesLevel.Unknown;

            var unsigned = signer.UnsignedAttributes;
            bool Has(string oid) => unsigned?[new DerObjectIdentifier(oid)] != null;

            if (Has(CmsOids.ArchiveTimestamp) || Has(CmsOids.ArchiveTimestampV2) || Has(CmsOids.ArchiveTimestampV3))
                return CadesLevel.A;
            var hasRefs = Has(CmsOids.CompleteCertificateRefs) && Has(CmsOids.CompleteRevocationRefs);
            var hasValues = Has(CmsOids.CertValues) && Has(CmsOids.RevocationValues);
            var hasRefsTimeStamp = Has(CmsOids.EscTimeStamp) || Has(CmsOids.CertCrlTimestamp);
            if (hasRefs && hasValues)
                return hasRefsTimeStamp ? CadesLevel.XLongType1 : CadesLevel.XLong;
            if (hasRefs)
                return hasRefsTimeStamp ? CadesLevel.X : CadesLevel.C;
            if (Has(CmsOids.SignatureTimeStampToken))
                return CadesLevel.T;
            if (signed[new DerObjectIdentifier(CmsOids.SigPolicyId)] != null)
                return CadesLevel.Epes;
            return CadesLevel.Bes;
        }

        /// <summary>
        /// The claimed roles of the signer-attributes attribute (id-aa-ets-signerAttr or its v2),
        /// joined with ", "; null when the signature claims none.
        /// </summary>
        public static string GetSignerRole(SignatureSigner signer)
        {
            var signed = signer.Information.SignedAttributes;
            var attribute = signed?[new DerObjectIdentifier(CmsOids.SignerAttr)]
                            ?? signed?[new DerObjectIdentifier(CmsOids.SignerAttrV2)];
            if (attribute == null)
                return null;

            var roles = new List<string>();
            foreach (var value in attribute.AttrValues)
            {
                // SignerAttribute ::= SEQUENCE OF CHOICE { claimedAttributes [0] SEQUENCE OF Attribute, ... }
                foreach (var choice in Asn1Sequence.GetInstance(value))
                {
                    if (!(choice is Asn1TaggedObject tagged) || tagged.TagNo != 0)
                        continue;
                    foreach (var claimed in Asn1Sequence.GetInstance(tagged, false))
                    {
                        foreach (var roleValue in Attribute.GetInstance(claimed).AttrValues)
                            roles.Add(ToText(roleValue));
                    }
                }
            }
            roles = roles.Where(role => !string.IsNullOrEmpty(role)).ToList();
            return roles.Count == 0 ? null : string.Join(", ", roles);
        }

        private static string ToText(Asn1Encodable value)
        {
            var primitive = value.ToAsn1Object();
            if (primitive is Asn1TaggedObject tagged)
                primitive = tagged.GetBaseObject().ToAsn1Object();
            return primitive is IAsn1String text ? text.GetString() : null;
        }
    }
}
