// Stand-in for Welletec.Pilot.VisualElements' UpdateServerSettingsDialogView (the maker's library is not
// available): a DialogWindow that shows the ProxyParams of its ViewModel (use a proxy, address, port, user
// name, password); OK stores the fields into ProxyParams and closes with true, Cancel closes with false
// and leaves ProxyParams as they were.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Welletec.Pilot.Common.Connection;
using Welletec.Pilot.Theme.Controls;

namespace Welletec.Pilot.VisualElements
{
    public class UpdateServerSettingsDialogView : DialogWindow
    {
        private UpdateServerSettingsDialogViewModel _viewModel;

        public UpdateServerSettingsDialogView()
        {
            Title = "Proxy settings";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
        }

        public UpdateServerSettingsDialogViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
                Content = value == null ? null : Build(value.ProxyParams);
            }
        }

        private UIElement Build(ProxyParams proxyParams)
        {
            var isRequired = new CheckBox { Content = "Use a proxy server", IsChecked = proxyParams.IsRequired };
            var address = new TextBox { Text = proxyParams.Address };
            var port = new TextBox { Text = proxyParams.Port > 0 ? proxyParams.Port.ToString(CultureInfo.InvariantCulture) : string.Empty };
            var userName = new TextBox { Text = proxyParams.UserName };
            var password = new PasswordBox { Password = proxyParams.Password ?? string.Empty };

            var fields = new Grid();
            fields.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            fields.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(220) });
            AddRow(fields, null, isRequired);
            AddRow(fields, "Address", address);
            AddRow(fields, "Port", port);
            AddRow(fields, "User name", userName);
            AddRow(fields, "Password", password);

            var ok = new Button { Content = "OK", MinWidth = 75, IsDefault = true, Margin = new Thickness(0, 0, 8, 0) };
            ok.Click += (sender, e) =>
            {
                proxyParams.IsRequired = isRequired.IsChecked == true;
                proxyParams.Address = address.Text;
                proxyParams.Port = int.TryParse(port.Text, NumberStyles.None, CultureInfo.InvariantCulture, out var value) ? value : 0;
                proxyParams.UserName = userName.Text;
                proxyParams.Password = password.Password;
                DialogResult = true;
            };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", MinWidth = 75, IsCancel = true });

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(fields);
            panel.Children.Add(buttons);
            return panel;
        }

        private static void AddRow(Grid fields, string caption, Control field)
        {
            var row = fields.RowDefinitions.Count;
            fields.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            field.Margin = new Thickness(0, 4, 0, 4);
            Grid.SetRow(field, row);
            Grid.SetColumn(field, 1);
            fields.Children.Add(field);
            if (caption == null)
            {
                return;
            }

            var label = new TextBlock { Text = caption, Margin = new Thickness(0, 4, 8, 4), VerticalAlignment = VerticalAlignment.Center };
            Grid.SetRow(label, row);
            fields.Children.Add(label);
        }
    }
}
