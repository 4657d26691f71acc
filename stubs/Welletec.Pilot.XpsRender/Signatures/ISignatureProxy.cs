// Stand-in for Welletec.Pilot.XpsRender's ISignatureProxy and ISignatureTitleOrgUnitProvider (the
// maker's library is not available): the host's rules for who may sign and how signers are titled.
using System;
using System.Collections.Generic;
using System.Windows.Xps.Packaging;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.SDK;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public interface ISignatureProxy
    {
        bool CanSign(Guid? signId);

        bool CanSign(SignatureDisplayParams signatureDisplayParam);

        string GetPersonTitleForDefinition(XpsSignatureDefinition signatureDefinition);

        string GetPersonTitleForDefinition(DSignatureRequest signatureRequest);

        string GetPersonTitleForSignature(XpsSignatureDefinition signatureDefinition, string signerName, string position,
            string simpleName);

        string GetPersonTitleForSignature(XpsSignatureDefinition definition, string subject, string certificateIssuer);

        string GetPersonTitleForSignature(DSignatureRequest signatureRequest, string subject, string certificateIssuer);

        int GetPersonOnPosition(int positionId);

        Guid? GetSignerId(Guid signatureId);

        IList<SignatureDisplayParams> GetSignableCollection(IList<SignatureDisplayParams> signatureDisplayParamses);

        void ActualizeSignaturesInObject();

        IAsn1Helper GetAsn1Helper();

        IObjectModifier GetNewObjectModifier();
    }

    public interface ISignatureTitleOrgUnitProvider
    {
        string GetPosition(string certificatePosition);
    }
}
