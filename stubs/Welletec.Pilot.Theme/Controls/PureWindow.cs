// Stand-in for Welletec.Pilot.Theme's PureWindow (the maker's library is not available): the theme's
// chromeless window. Its template draws a title bar of its own (icon, title, minimise, maximise and a
// close button named PART_Close, which the window's own code hooks) above the window's content; the
// title bar moves the window and its edges resize it, through WPF's WindowChrome.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shell;

namespace Welletec.Pilot.Theme.Controls
{
    public class PureWindow : Window
    {
        private const double TitleBarHeight = 30;

        public PureWindow()
        {
            WindowChrome.SetWindowChrome(this, new WindowChrome
            {
                CaptionHeight = TitleBarHeight,
                GlassFrameThickness = new Thickness(0),
                UseAeroCaptionButtons = false
            });
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (sender, e) => SystemCommands.MinimizeWindow(this)));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, (sender, e) =>
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized));
            // A maximised chromeless window reaches past the screen by its resize border.
            StateChanged += (sender, e) => Padding = WindowState == WindowState.Maximized ? SystemParameters.WindowResizeBorderThickness : new Thickness(0);
            Template = CreateTemplate();
        }

        private static ControlTemplate CreateTemplate()
        {
            var icon = new FrameworkElementFactory(typeof(Image));
            icon.SetValue(WidthProperty, 16.0);
            icon.SetValue(HeightProperty, 16.0);
            icon.SetValue(MarginProperty, new Thickness(8, 0, 6, 0));
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(Icon)) { RelativeSource = RelativeSource.TemplatedParent });
            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(Title)) { RelativeSource = RelativeSource.TemplatedParent });

            var titleBar = new FrameworkElementFactory(typeof(DockPanel));
            titleBar.SetValue(DockPanel.DockProperty, Dock.Top);
            titleBar.SetValue(HeightProperty, TitleBarHeight);
            titleBar.SetValue(BackgroundProperty, SystemColors.ActiveCaptionBrush);
            titleBar.AppendChild(CreateTitleBarButton("PART_Close", "\u2715", null));
            titleBar.AppendChild(CreateTitleBarButton(null, "\u25A1", SystemCommands.MaximizeWindowCommand));
            titleBar.AppendChild(CreateTitleBarButton(null, "\u2013", SystemCommands.MinimizeWindowCommand));
            titleBar.AppendChild(icon);
            titleBar.AppendChild(title);

            var content = new FrameworkElementFactory(typeof(AdornerDecorator));
            content.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));

            var layout = new FrameworkElementFactory(typeof(DockPanel));
            layout.SetBinding(MarginProperty, new Binding(nameof(Padding)) { RelativeSource = RelativeSource.TemplatedParent });
            layout.SetValue(BackgroundProperty, SystemColors.WindowBrush);
            layout.AppendChild(titleBar);
            layout.AppendChild(content);
            return new ControlTemplate(typeof(PureWindow)) { VisualTree = layout };
        }

        private static FrameworkElementFactory CreateTitleBarButton(string name, string caption, ICommand command)
        {
            var button = new FrameworkElementFactory(typeof(Button), name);
            button.SetValue(DockPanel.DockProperty, Dock.Right);
            button.SetValue(WidthProperty, 40.0);
            button.SetValue(ContentProperty, caption);
            button.SetValue(Button.CommandProperty, command);
            button.SetValue(WindowChrome.IsHitTestVisibleInChromeProperty, true);
            return button;
        }
    }
}
