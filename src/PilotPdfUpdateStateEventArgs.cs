/*
 * Carries one update state plus either an error message or a progress value. Progress stays 0
 * except through the progress constructor, which chains to the state-only one and so leaves
 * ErrorMessage empty.
 */
namespace Welletec.Pilot.PilotPDF
{
    using System;
    using System.ServiceModel;

    public class PilotPdfUpdateStateEventArgs : EventArgs
    {
        public PilotPdfUpdateState State { get; private set; }

        public string ErrorMessage { get; private set; }

        public int Progress { get; private set; }

        public PilotPdfUpdateStateEventArgs(PilotPdfUpdateState state)
        {
            this.State = state;
            this.ErrorMessage = string.Empty;
        }

        public PilotPdfUpdateStateEventArgs(PilotPdfUpdateState state, string errorMessage)
        {
            this.State = state;
            this.ErrorMessage = errorMessage;
        }

        public PilotPdfUpdateStateEventArgs(PilotPdfUpdateState state, Exception exception)
        {
            this.State = state;
            // An EndpointNotFoundException gets a fixed resource message. Any other exception gets
            // the generic prefix, a line break and its own message.
            if (exception is EndpointNotFoundException)
            {
                this.ErrorMessage = Properties.Resources.PilotUpdaterNotInstalledOrStopped;
                return;
            }

            this.ErrorMessage = Properties.Resources.PilotUpdaterUnableToPerformUpdate + Environment.NewLine + exception.Message;
        }

        public PilotPdfUpdateStateEventArgs(PilotPdfUpdateState state, int progress) : this(state)
        {
            this.Progress = progress;
        }
    }
}
