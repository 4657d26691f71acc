// Stand-in for Welletec.Pilot.XpsRender's CertificateNotFoundException (the maker's library is not
// available): thrown when no signing certificate is found; ProcessName names the job that needed it.
using System;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class CertificateNotFoundException : Exception
    {
        public CertificateNotFoundException(string message, string processName)
            : base(message)
        {
            ProcessName = processName;
        }

        public string ProcessName { get; }
    }
}
