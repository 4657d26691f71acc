// Stand-in for Welletec.Pilot.XpsRender's ISigningListener (the maker's library is not available):
// told when signing ends.
using System.Collections.Generic;
using System.IO;
using Welletec.Pilot.Common;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.GraphicLayer;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public interface ISigningListener
    {
        void OnSigningCompleted(bool isCancelled, List<DigitalSignature> digitalSignature, Stream stream = null);

        void AddDefinition(SignatureDisplayParams signDisplayParam, Stream xpsStreamForSigning);

        void OnSigningWithoutRequestCompleted(bool isCancelled, List<DigitalSignature> digitalSignature,
            List<GraphicLayerElement> graphicLayers, IBarcodeLabelContent barcodeLabelContent, Stream updatedStream);

        Stream InjectContentBeforeSigning(IContextThreadDispatcher dispatcher, Stream documentStream,
            IList<GraphicLayerElement> graphicLayers, BarcodeLabelContent labelsContent);
    }
}
