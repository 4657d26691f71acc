/*
 * Holds one snapshot of what the update panel shows: visibility, progress, messages, text color
 * and which kind of update is offered. The constructor sets every property to an off or empty
 * default, so a caller only sets the fields a state turns on. Equals and GetHashCode treat two
 * snapshots with the same visible values as equal.
 */
using System;
using System.Windows.Media;

namespace Welletec.Pilot.PilotPDF
{
    public sealed class PilotPdfUpdatePanelFields
    {
        public bool IsPanelVisible { get; set; }

        public bool IsUpdateInProgress { get; set; }

        public bool IsRestartButtonVisible { get; set; }

        public int Progress { get; set; }

        public string ErrorMessage { get; set; }

        public string InfoMessage { get; set; }

        public bool IsReleaseAvailable { get; set; }
        public bool IsBetaAvailable { get; set; }

        public Brush InfoColor { get; set; }

        /// <summary>
        /// Left out of Equals and GetHashCode, so two snapshots that differ only here compare
        /// equal.
        /// </summary>
        public bool IsForcedCheckUpdateActual { get; set; }

        public bool IsAnyUpdateAvailable => this.IsBetaAvailable || this.IsReleaseAvailable;

        public PilotPdfUpdatePanelFields()
        {
            this.IsForcedCheckUpdateActual = false;
            this.IsPanelVisible = false;

            this.IsBetaAvailable = false;
            this.IsReleaseAvailable = false;

            this.IsUpdateInProgress = false;
            this.IsRestartButtonVisible = false;
            this.ErrorMessage = string.Empty;
            this.InfoMessage = string.Empty;
            this.Progress = 0;
            this.InfoColor = Brushes.Black;
        }

        public override bool Equals(object obj)
        {
            var b = obj as PilotPdfUpdatePanelFields;
            if (b == null)
                return false;
            // The message strings are compared with Equals on this instance, so ErrorMessage and
            // InfoMessage must be non-null here; the constructor sets both to empty strings.
            return this.IsPanelVisible == b.IsPanelVisible &&
                   this.IsUpdateInProgress == b.IsUpdateInProgress &&
                   this.IsRestartButtonVisible == b.IsRestartButtonVisible &&
                   this.Progress == b.Progress &&
                   this.ErrorMessage.Equals(b.ErrorMessage) &&
                   this.InfoMessage.Equals(b.InfoMessage) &&
                   this.InfoColor.Equals(b.InfoColor) &&
                   this.IsBetaAvailable.Equals(b.IsBetaAvailable) &&
                   this.IsReleaseAvailable.Equals(b.IsReleaseAvailable);

        }

        public override int GetHashCode()
        {
            // Combines the same nine properties as Equals by multiplying by 397 and XORing each
            // one in; unchecked lets the multiplication wrap on overflow instead of throwing in a
            // checked build.
            unchecked
            {
                var hashCode = this.IsPanelVisible.GetHashCode();
                hashCode = (hashCode * 397) ^ this.IsUpdateInProgress.GetHashCode();
                hashCode = (hashCode * 397) ^ this.IsRestartButtonVisible.GetHashCode();
                hashCode = (hashCode * 397) ^ this.Progress;
                hashCode = (hashCode * 397) ^ this.IsReleaseAvailable.GetHashCode();
                hashCode = (hashCode * 397) ^ this.IsBetaAvailable.GetHashCode();
                hashCode = (hashCode * 397) ^ (this.ErrorMessage != null ? this.ErrorMessage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.InfoMessage != null ? this.InfoMessage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.InfoColor != null ? this.InfoColor.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            // The resource format string receives nine arguments in this order, so its
            // placeholders {0} to {8} must line up with them.
            return string.Format(Properties.Resources.PilotUpdaterViewFields, IsPanelVisible, IsUpdateInProgress, IsRestartButtonVisible, ErrorMessage, InfoMessage, Progress, InfoColor, IsReleaseAvailable, IsBetaAvailable);
        }
    }
}
