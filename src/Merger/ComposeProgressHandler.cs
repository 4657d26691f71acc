/*
 * Meets the merger's progress-handler contract, but the progress calls do nothing; only Cancel has
 * an effect, tripping a token source whose token running work can observe. Dispose releases that
 * source.
 */
using System;
using System.Threading;
using System.Windows;

namespace Welletec.Pilot.PilotPDF.Merger
{
    internal class ComposeProgressHandler : Welletec.Pilot.XpsRender.Merger.IProgressHandler, IDisposable
    {
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public void ShowProgress(string info, string title, string process, bool showProgressText)
        {
        }

        public void ResetProgress(int total)
        {
        }

        public void IncrementProgress(string info)
        {
        }

        public void CloseProgress(bool result)
        {
        }

        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }

        public void Dispose()
        {
            // Cancel must come before this, because a disposed CancellationTokenSource throws
            // ObjectDisposedException on Cancel.
            _cancellationTokenSource.Dispose();
        }
    }
}
