/*
 * Handles signature requests in viewer mode. Only adding a request for the current person works:
 * it builds an in-memory request and notifies the listener. The dialog and attach operations
 * throw.
 */
using System;
using System.Threading.Tasks;
using Welletec.Pilot.ClientCore.Signature;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.XpsRender.Signatures;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class ViewerSignatureRequestManager : ISignatureRequestManager
    {
        private readonly ISignaturesLoadedListener _listener;

        public ViewerSignatureRequestManager(ISignaturesLoadedListener listener)
        {
            _listener = listener;
        }

        public Task ShowDialogAndAddSignatureRequests()
        {
            throw new NotImplementedException();
        }

        public Task<INSignatureRequest> AddSignatureRequestsForCurrentPersonAsync(string role, Guid signatureRequestId)
        {
            // The request is marked additional and is only returned to the caller; nothing here
            // stores it.
            var signatureRequest = new DSignatureRequest
            {
                Id = signatureRequestId,
                Role = role,
                IsAdditional = true
            };
            // The display entry reuses the request id, takes the default CAdES type and isRequest
            // false, and is marked as signable by the user but not yet signed.
            var displayParams = new SignatureDisplayParams(signatureRequest.Id, default(CadesType), isRequest: false)
            {
                CanUserSign = true,
                IsAdditional = true,
                IsSigned = false,
                Role = role
            };

            // The listener is notified before the request is returned.
            _listener.OnSignatureAdded(displayParams);

            return Task.FromResult<INSignatureRequest>(signatureRequest);
        }

        public void AttachSignatureToFile(Guid objId, Guid fileId, ImportedSignature importedSignature)
        {
            throw new NotImplementedException();
        }
    }
}
