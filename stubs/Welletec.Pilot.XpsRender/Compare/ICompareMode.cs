// Stand-in for Welletec.Pilot.XpsRender's ICompareMode (the maker's library is not available): how
// two documents are compared (text, overlay or manual, optionally by selected pages) and whether
// comparing is on.
namespace Welletec.Pilot.XpsRender.Compare
{
    public interface ICompareMode
    {
        bool IsText { get; set; }

        bool IsOverlay { get; set; }

        bool IsManual { get; set; }

        bool IsByPages { get; set; }

        bool IsEnabled { get; set; }
    }
}
