// Stand-in for Welletec.Pilot.XpsRender's SignatureTitleFormatter (the maker's library is not
// available): makes a signer title from a certificate subject. Plain: the subject's CN (or the
// whole subject when it has none).
using System;
using System.Linq;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class SignatureTitleFormatter
    {
        private readonly string _defaultTitle;

        public SignatureTitleFormatter(string defaultTitle)
        {
            _defaultTitle = defaultTitle;
        }

        public string GetCertificateTitle(string subject, string certificateIssuer, ISignatureTitleOrgUnitProvider orgUnitProvider)
        {
            if (string.IsNullOrEmpty(subject))
                return _defaultTitle;
            var commonName = subject.Split(',')
                .Select(part => part.Trim())
                .FirstOrDefault(part => part.StartsWith("CN=", StringComparison.OrdinalIgnoreCase));
            return commonName != null ? commonName.Substring(3) : subject;
        }
    }
}
