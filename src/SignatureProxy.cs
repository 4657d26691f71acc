/*
 * Supplies the viewer's signature rules to the rendering library. Any signature id may be signed,
 * while a displayed signature may be signed only when it is checked and not yet signed. Signer
 * titles are built from names, positions and certificate data: a name-based title joins the name
 * with a position and an optional simple name, and a position written in parentheses at the end of
 * the requested signer wins over the given one. Lookups that need a document model return neutral
 * values or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Xps.Packaging;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.SDK;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Properties;
using Welletec.Pilot.XpsRender.External;

namespace Welletec.Pilot.PilotPDF
{
    class SignatureProxy : ISignatureProxy, ISignatureTitleOrgUnitProvider
    {
        public bool CanSign(Guid? signId)
        {
            return true;
        }

        public bool CanSign(SignatureDisplayParams signatureDisplayParam)
        {
            return !signatureDisplayParam.IsSigned && signatureDisplayParam.IsChecked;
        }

        public string GetPersonTitleForDefinition(XpsSignatureDefinition signatureDefinition)
        {
            return signatureDefinition.RequestedSigner;
        }

        public string GetPersonTitleForDefinition(DSignatureRequest signatureRequest)
        {
            return signatureRequest.RequestedSigner;
        }

        public string GetPersonTitleForSignature(XpsSignatureDefinition signatureDefinition,
                                                 string signerName,
                                                 string position,
                                                 string simpleName)
        {
            return GetPersonTitleForSignature(signerName, position, simpleName, signatureDefinition?.RequestedSigner);
        }

        public string GetPersonTitleForSignature(XpsSignatureDefinition definition, string subject, string certificateIssuer)
        {
            // The definition here, and the request in the overload below, are ignored; only the
            // certificate subject and issuer go to the shared formatter.
            return PersonTitleForSignature(subject, certificateIssuer);
        }

        public string GetPersonTitleForSignature(DSignatureRequest signatureRequest, string subject, string certificateIssuer)
        {
            return PersonTitleForSignature(subject, certificateIssuer);
        }

        public int GetPersonOnPosition(int positionId)
        {
            return 0;
        }

        public Guid? GetSignerId(Guid signatureId)
        {
            return null;
        }

        /// <summary>
        /// Returns the same list instance, so no entry is filtered out.
        /// </summary>
        public IList<SignatureDisplayParams> GetSignableCollection(IList<SignatureDisplayParams> signatureDisplayParamses)
        {
            return signatureDisplayParamses;
        }

        public void ActualizeSignaturesInObject()
        {
        }

        /// <summary>
        /// Position in parentheses inside requestedSigner overrides the certificate position.
        /// Example: signer "Ann", requestedSigner "X (Chief)", simpleName "" gives "Ann, Chief".
        /// </summary>
        private string GetPersonTitleForSignature(string signerName, string position, string simpleName,
                                                  string requestedSigner)
        {
            var titleForSimpleName = simpleName;
            if (!string.IsNullOrEmpty(titleForSimpleName))
                titleForSimpleName = $" ({titleForSimpleName})";

            var virtualPosition = GetVirtualPosition(requestedSigner);
            var currentPosition = !string.IsNullOrEmpty(virtualPosition) ? virtualPosition : position;

            return string.IsNullOrEmpty(currentPosition)
                ? $"{signerName}{titleForSimpleName}"
                : $"{signerName}, {currentPosition}{titleForSimpleName}";
        }

        private string GetVirtualPosition(string requestedSigner)
        {
            if (!string.IsNullOrEmpty(requestedSigner) && requestedSigner.EndsWith(")"))
            {
                var index = requestedSigner.LastIndexOf("(", StringComparison.Ordinal);
                if (index >= 0)
                    return requestedSigner.Substring(index + 1, requestedSigner.Length - index - 2);
            }
            return string.Empty;
        }

        private string PersonTitleForSignature(string subject, string certificateIssuer)
        {
            // Each call creates a new formatter, given an empty string and this instance as its
            // third argument.
            return new SignatureTitleFormatter(string.Empty).GetCertificateTitle(subject, certificateIssuer, this);
        }


        public string GetPosition(string certificatePosition)
        {
            if (!string.IsNullOrEmpty(certificatePosition))
                return certificatePosition;
            // An empty or null certificate position falls back to the localized UnknownPosition
            // text.
            return Resources.UnknownPosition;
        }

        public IAsn1Helper GetAsn1Helper()
        {
            throw new NotSupportedException("Operation is not supported by Pilot-PDF application");
        }

        public IObjectModifier GetNewObjectModifier()
        {
            throw new NotSupportedException("Operation is not supported by Pilot-PDF application");
        }
    }
}
