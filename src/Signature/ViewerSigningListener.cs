/*
 * Finishes signing in viewer mode by saving new signatures and rebuilding the document's XPS
 * signature set. Both completion callbacks run the same steps in order. First they save through
 * the file saver. Next they merge the saver's signatures with those already in the original XPS
 * into the modifiable XAML stream. Last, they ask the loaded listener to reread and check
 * signatures. Content is never injected before signing, and added definitions are ignored.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using Welletec.Pilot.Common;
using Welletec.Pilot.SDK;
using Welletec.Pilot.XpsRender;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.External;
using Welletec.Pilot.XpsRender.GraphicLayer;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF.Signature
{
    internal class ViewerSigningListener : ISigningListener
    {
        private readonly ISignaturesLoadedListener _signaturesLoadedListener;
        private readonly IFileSaver _fileSaver;
        private readonly DocumentContext _context;

        public ViewerSigningListener(ISignaturesLoadedListener signaturesLoadedListener, DocumentContext currentDocumentContext, IFileSaver saver)
        {
            _signaturesLoadedListener = signaturesLoadedListener;
            _fileSaver = saver;
            _context = currentDocumentContext;
        }

        public void OnSigningCompleted(bool isCancelled, List<DigitalSignature> digitalSignature, Stream stream = null)
        {
            // A cancelled signing leaves the saver and the document untouched.
            if (isCancelled)
                return;

            _fileSaver.SaveSignatures(digitalSignature);
            // Passes the saver's DigitalSignatures, read after SaveSignatures, rather than the
            // list received here.
            ReassembleSignatures(_fileSaver.DigitalSignatures, _context);
            // Runs last, after the merged stream is registered with the context.
            _signaturesLoadedListener.ReadAndCheckSignatures();
        }

        /// <summary>
        /// Definitions are ignored in viewer mode.
        /// </summary>
        public void AddDefinition(SignatureDisplayParams signDisplayParam, Stream xpsStreamForSigning) { }

        public void OnSigningWithoutRequestCompleted(bool isCancelled, List<DigitalSignature> digitalSignature, List<GraphicLayerElement> graphicLayers, IBarcodeLabelContent barcodeLabelContent, Stream updatedStream)
        {
            if (isCancelled)
                return;

            _fileSaver.SaveSignatures(digitalSignature);
            ReassembleSignatures(_fileSaver.DigitalSignatures, _context);
            _signaturesLoadedListener.ReadAndCheckSignatures();
        }

        public Stream InjectContentBeforeSigning(IContextThreadDispatcher dispatcher, Stream documentStream, IList<GraphicLayerElement> graphicLayers, BarcodeLabelContent labelsContent)
        {
            // The document is signed unchanged; graphic layers and barcode labels are not
            // injected.
            return documentStream;
        }

        private System.Collections.ObjectModel.Collection<SignatureDisplayParams> ReassembleSignatures(List<DigitalSignature> newSignatures, DocumentContext context)
        {
            // 1. Извлекаем существующие подписи из сконвертированного XPS
            var originalStream = context.GetStream(DocumentUsageArea.Original);
            // Existing signatures are read from the Original stream, while removal and merging act
            // on the Xaml stream, so earlier signatures survive the rewrite.
            var digitalSignatures = new DigitalSignatureExporter().ExportFromXps(originalStream);

            // 2. Удаляем старые подписи из потока
            var modifyStream = _context.ModifyStream(DocumentUsageArea.Xaml);
            // Disposing the package flushes the removal to the stream before
            // MergeDigitalSignatures writes to it.
            using (Package package = Package.Open(modifyStream, FileMode.Open, FileAccess.ReadWrite))
            {
                XpsSignatureHelper.RemoveSignatures(package);
            }

            // 3. Объединяем старые подписи с новыми и повторно встраиваем в поток
            digitalSignatures.AddRange(newSignatures);
            XpsSignatureHelper.MergeDigitalSignatures(digitalSignatures, modifyStream);
            modifyStream.Register();

            // 4. Получаем информацию о подписях для отображения на панели
            using (var modifyPackage = Package.Open(modifyStream, FileMode.Open, FileAccess.Read))
                return new XpsSignatureSettings(new SignatureProxy()).GetSignatureDisplayParams(modifyPackage);
        }
    }
}
