// Stand-in for Welletec.Pilot.DocumentComparer's PageAnalyzer (the maker's library is not
// available): finds the differences between two pages. Plain stand-in.
namespace Welletec.Pilot.DocumentComparer.Compare
{
    public class PageAnalyzer
    {
    }
}
