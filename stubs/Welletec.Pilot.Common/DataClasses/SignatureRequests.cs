// Stand-in for Welletec.Pilot.DataClasses' INSignatureRequest and DSignatureRequest (the maker's
// library is not available): a request for a signature on a document.
using System;

namespace Welletec.Pilot.DataClasses
{
    public interface INSignatureRequest
    {
        Guid Id { get; }

        string Role { get; }
    }

    public class DSignatureRequest : INSignatureRequest
    {
        public Guid Id { get; set; }

        public string Role { get; set; }

        public bool IsAdditional { get; set; }

        public string RequestedSigner { get; set; }
    }
}
