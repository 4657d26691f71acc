// Stand-in for Welletec.Pilot.XpsRender's BarcodeLabelsEventArgs (the maker's library is not
// available): the labels (in their stored text form) and barcode an importer read.
using System;

namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public class BarcodeLabelsEventArgs : EventArgs
    {
        public BarcodeLabelsEventArgs(string labels, string barcode)
        {
            Labels = labels;
            Barcode = barcode;
        }

        public string Labels { get; }

        public string Barcode { get; }
    }
}
