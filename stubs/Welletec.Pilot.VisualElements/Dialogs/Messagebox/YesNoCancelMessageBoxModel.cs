// Stand-in for Welletec.Pilot.VisualElements' YesNoCancelMessageBoxModel (the maker's library is not
// available): the message box's texts and button captions, and which button the view reports as pressed.
using System.Windows;

namespace Welletec.Pilot.VisualElements.Dialogs.Messagebox
{
    public class YesNoCancelMessageBoxModel
    {
        public YesNoCancelMessageBoxModel(string title, string message, MessageBoxButton buttons,
            string yesButtonCaption, string noButtonCaption, string cancelButtonCaption)
        {
            Title = title;
            Message = message;
            YesButtonCaption = yesButtonCaption;
            NoButtonCaption = noButtonCaption;
            CancelButtonCaption = cancelButtonCaption;
        }

        public string Title { get; }

        public string Message { get; }

        public string YesButtonCaption { get; }

        public string NoButtonCaption { get; }

        public string CancelButtonCaption { get; }

        public bool IsNoPressed { get; set; }
    }
}
