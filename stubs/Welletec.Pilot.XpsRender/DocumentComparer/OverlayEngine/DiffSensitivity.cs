// Stand-in for Welletec.Pilot.DocumentComparer's DiffSensitivity (the maker's library is not
// available): how small a difference the overlay comparison reports.
namespace Welletec.Pilot.DocumentComparer.OverlayEngine
{
    public enum DiffSensitivity
    {
        Low,
        Medium,
        High
    }
}
