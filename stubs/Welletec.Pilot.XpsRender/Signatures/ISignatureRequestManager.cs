// Stand-in for Welletec.Pilot.XpsRender's ISignatureRequestManager (the maker's library is not
// available): adds signature requests (slots) to a document.
using System;
using System.Threading.Tasks;
using Welletec.Pilot.ClientCore.Signature;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public interface ISignatureRequestManager
    {
        Task ShowDialogAndAddSignatureRequests();

        Task<INSignatureRequest> AddSignatureRequestsForCurrentPersonAsync(string role, Guid signatureRequestId);

        void AttachSignatureToFile(Guid objId, Guid fileId, ImportedSignature importedSignature);
    }
}
