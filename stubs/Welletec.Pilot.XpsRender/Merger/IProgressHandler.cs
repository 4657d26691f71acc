// Stand-in for Welletec.Pilot.XpsRender's Merger.IProgressHandler (the maker's library is not
// available): shows the progress of composing and lets the user cancel it.
using System.Threading;

namespace Welletec.Pilot.XpsRender.Merger
{
    public interface IProgressHandler
    {
        CancellationToken CancellationToken { get; }

        void ShowProgress(string info, string title, string process, bool showProgressText);

        void ResetProgress(int total);

        void IncrementProgress(string info);

        void CloseProgress(bool result);

        void Cancel();
    }
}
