// Stand-in for Welletec.Pilot.XpsRender's barcode/label interfaces (the maker's library is not
// available): the factory, importer and modifier a host hands the renderer.
using System;
using System.IO.Packaging;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public interface IBarcodeLabelsFactory
    {
        IBarcodeLabelImporter GetImporter();

        IBarcodeLabelImporter GetImporter(IObject source);

        IBarcodeLabelsModifier GetModifier();
    }

    public interface IBarcodeLabelImporter
    {
        EventHandler<BarcodeLabelsEventArgs> OnLoaded { get; set; }

        void LoadAsync(DocumentContext context);

        BarcodeLabelsEventArgs Load();

        BarcodeLabelsEventArgs Load(Package package);
    }

    public interface IBarcodeLabelsModifier
    {
        event EventHandler BarcodeLabelsChanged;

        event EventHandler BarcodeLabelsMoved;

        void Apply(object builder);

        void SaveLabels(TextLabelList textLabelList);

        void SaveBarcode(string barcodeTextDescription);

        void MoveBarcodeLabel(TextLabelList textLabelsDescription, string barcodeTextDescription);
    }
}
