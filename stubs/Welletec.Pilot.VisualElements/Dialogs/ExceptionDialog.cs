// Stand-in for Welletec.Pilot.VisualElements' ExceptionDialog (the maker's library is not available):
// shows its DataContext, the ExceptionDialogViewModel: the title, the message, the process name and the
// details when there are any (read-only, scrollable), the additional content when given, and a button
// that closes it.
using System.Windows;
using System.Windows.Controls;

namespace Welletec.Pilot.VisualElements.Dialogs
{
    public class ExceptionDialog : Window
    {
        public ExceptionDialog()
        {
            Width = 520;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            DataContextChanged += (sender, e) => Build(e.NewValue as ExceptionDialogViewModel);
        }

        private void Build(ExceptionDialogViewModel model)
        {
            if (model == null)
            {
                Content = null;
                return;
            }

            Title = model.Title;
            Icon = model.Icon;
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = model.Message, TextWrapping = TextWrapping.Wrap });
            if (!string.IsNullOrEmpty(model.ProcessName))
                panel.Children.Add(new TextBlock { Text = model.ProcessName, Margin = new Thickness(0, 8, 0, 0) });
            if (model.AdditionalContent != null)
            {
                panel.Children.Add(new ContentControl { Content = model.AdditionalContent, Margin = new Thickness(0, 8, 0, 0) });
            }

            if (!string.IsNullOrEmpty(model.Details))
            {
                panel.Children.Add(new TextBox
                {
                    Text = model.Details,
                    IsReadOnly = true,
                    Height = 240,
                    Margin = new Thickness(0, 8, 0, 0),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
                });
            }

            // The program shows it modally, where a cancel button closes the window.
            var close = new Button { Content = "OK", MinWidth = 75, IsDefault = true, IsCancel = true, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            panel.Children.Add(close);
            Content = panel;
        }
    }
}
