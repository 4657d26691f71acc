// Stand-in for Welletec.Pilot.DocumentComparer's IComparableRender (the maker's library is not
// available): one side of a comparison.
using System;

namespace Welletec.Pilot.DocumentComparer
{
    public interface IComparableRender : IDisposable
    {
        void OnDocumentShown();
    }
}
