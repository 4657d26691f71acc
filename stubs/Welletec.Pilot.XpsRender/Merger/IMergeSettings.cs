// Stand-in for Welletec.Pilot.XpsRender's Merger.IMergeSettings and INumerationSettings (the maker's
// library is not available): the options of composing documents and of numbering the pages.
using System.Windows;

namespace Welletec.Pilot.XpsRender.Merger
{
    public interface IMergeSettings
    {
        INumerationSettings NumerationSettings { get; }

        bool EmbedGraphicLayers { get; set; }

        bool EmbedTextLabels { get; set; }

        bool EmbedBarcodes { get; set; }

        string IgnoredPages { get; set; }

        void Save();
    }

    public interface INumerationSettings
    {
        int StartIndex { get; set; }

        int FontSize { get; set; }

        string Font { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        int OffsetX { get; set; }

        int OffsetY { get; set; }
    }
}
