/*
 * Holds merge and page-numbering options in one object, because NumerationSettings returns the
 * instance itself. Pages are numbered from 1 at size 20 in Times New Roman, at bottom center. Save
 * does nothing, so changes live only in this instance.
 */
using System.Windows;
using Welletec.Pilot.XpsRender.Merger;

namespace Welletec.Pilot.PilotPDF.Merger
{
    internal class ComposeSettings : IMergeSettings, INumerationSettings
    {
        public INumerationSettings NumerationSettings => this;
        public int StartIndex { get; set; } = 1;
        public int FontSize { get; set; } = 20;
        public string Font { get; set; } = "Times New Roman";
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Bottom;
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Center;

        public bool EmbedGraphicLayers { get; set; }
        public bool EmbedTextLabels { get; set; }
        public bool EmbedBarcodes { get; set; }
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
        public string IgnoredPages { get; set; }

        public void Save()
        {
        }
    }
}
