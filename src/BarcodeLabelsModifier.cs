/*
 * Saves edited text labels and barcode descriptions by forwarding them to the injected IFileSaver,
 * and signals changes through two events. Apply does nothing, and MoveBarcodeLabel ignores its
 * arguments and only raises BarcodeLabelsMoved.
 */
using System;
using Welletec.Pilot.XpsRender.BarcodeLabels;

namespace Welletec.Pilot.PilotPDF
{
    internal class BarcodeLabelsModifier : IBarcodeLabelsModifier
    {
        public event EventHandler BarcodeLabelsChanged;
        public event EventHandler BarcodeLabelsMoved;

        private readonly IFileSaver _fileSaver;

        public BarcodeLabelsModifier(IFileSaver fileSaver)
        {
            _fileSaver = fileSaver;
        }

        public void Apply(object builder)
        {
        }

        public void SaveLabels(TextLabelList textLabelList)
        {
            _fileSaver.SaveLabels(textLabelList);
        }

        public void SaveBarcode(string barcodeTextDescription)
        {
            _fileSaver.SaveBarcode(barcodeTextDescription);
        }

        public void MoveBarcodeLabel(TextLabelList textLabelsDescription, string barcodeTextDescription)
        {
            BarcodeLabelsMoved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises BarcodeLabelsChanged with empty arguments, and because it is protected virtual,
        /// derived classes can call or override it.
        /// </summary>
        protected virtual void OnWasChangedBarcodeLabels()
        {
            BarcodeLabelsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
