/*
 * Code-behind for the main viewer window, which reaches MainViewModel through its DataContext. On
 * load it restores saved settings, creates the fullscreen runner and subscribes its toggle event.
 * It then sets the virtual-printer option from the command line and passes the arguments to the
 * view model; Unloaded saves settings and removes that subscription. File drags are taken in the
 * preview phase, only over the document viewer and only when licensed, and each dropped file is
 * opened through the view model. It also shows and hides itself for IViewHandler and creates or
 * closes an owned fullscreen window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Utils;
using Welletec.Pilot.SDK;
using Welletec.Pilot.Theme.Controls;
using Welletec.Pilot.Theme.Controls.Windows.Tools;
using Welletec.Pilot.Theme.Tools;
using Welletec.Pilot.VisualElements.Tools;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : IViewHandler, ISupportSettingsSerialization
    {
        FullscreenMainView _fullscreenMainView;
        FullscreenRunner _fullscreenRunner;

        public MainView()
        {
            InitializeComponent();
            Loaded += OnMainViewLoaded;
            // State is saved both here, when dispatcher shutdown starts, and again on Unloaded.
            Dispatcher.SubscribeShutdownStarted(this, o => o.SaveState());

            ContentRendered += OnContentRendered;
            Unloaded += OnUnloaded;
            Activated += (sender, args) => (DataContext as MainViewModel)?.License.OnWindowActivated();
        }
        
        /// <summary>
        /// Uses the entry assembly's name, falling back to the calling assembly when
        /// GetEntryAssembly returns null.
        /// </summary>
        public System.Windows.Media.ImageSource AppIcon =>
            ImageLoader.LoadIcon((System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly()).GetName().Name, "application.ico", 32);

        [SerializableSetting(Version = 2)]
        public WindowStateS SavedState
        {
            get => WindowStateS.GetWindowState(this);
            set => WindowStateS.ApplyToWindow(this, value);
        }

        void ISupportSettingsSerialization.FillDefaultValues(Dictionary<string, object> defaultValuesByName)
        {
            defaultValuesByName[nameof(SavedState)] = WindowStateS.DefaultWindowStateAndNormalStateSize;
        }

        /// <summary>
        /// Leaves the stored value untouched and returns false for any version.
        /// </summary>
        public bool Convert(ref object value, int version)
        {
            return false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template's close button goes through the view model's Shutdown instead of
            // closing the window directly.
            this.BindEvent<Button>("PART_Close", e =>
            {
                e.Click += OnCloseButtonClick;
            });
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs routedEventArgs)
        {
            (DataContext as MainViewModel)?.Shutdown();
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            SettingsSerializer.Current.Save(this);

            if (DataContext is MainViewModel viewModel)
            {
                // Removes the handler added in OnMainViewLoaded.
                viewModel.OnToggleFullscreenMode -= OnToggleFullscreenMode;
            }
        }

        private void OnToggleFullscreenMode(object o, System.EventArgs args)
        {
            // _fullscreenRunner is created in OnMainViewLoaded in the same step that subscribes
            // this handler, so it is set whenever the event arrives here.
            _fullscreenRunner.OnToggleFullscreenMode(o, args);
        }

        private void SaveState()
        {
            SettingsSerializer.Current.Save(this);
        }

        private void OnMainViewLoaded(object sender, RoutedEventArgs e)
        {
            SettingsSerializer.Current.Restore(this);

            var viewModel = DataContext as MainViewModel;
            if (viewModel != null)
            {
                _fullscreenRunner = new FullscreenRunner(viewModel, this);
                viewModel.OnToggleFullscreenMode += OnToggleFullscreenMode;
            }

            string[] commandLineParameters = System.Environment.GetCommandLineArgs();
            InputParametersReader reader = new InputParametersReader();
            // Only the IsShowVirtualPrinters value set by this call is used here; the full
            // arguments go on to RunLaunchParameters.
            reader.IsNeedOpenFile(commandLineParameters);
            PrinterOptions.IsShowVirtualPrinters = reader.IsShowVirtualPrinters;
            viewModel?.RunLaunchParameters(commandLineParameters);
        }

        private void OnContentRendered(object sender, System.EventArgs eventArgs)
        {
            (DataContext as MainViewModel)?.CheckClientIsUpToDateOnStart(sender, eventArgs);
        }

        #region IHandler

        /// <summary>
        /// Fixed identifier returned for IViewHandler.
        /// </summary>
        public string UniqueName => "c770c741-1c6f-4e19-a228-91216e833082";

        public void HideWindow()
        {
            Visibility = Visibility.Collapsed;
            Hide();
        }

        public void ShowWindow()
        {
            Visibility = Visibility.Visible;
            Activate();
            Focus();
        }
        #endregion

        /// <summary>
        /// Runs in the tunnelling phase, so marking the event handled keeps it from the document
        /// viewer's own handlers; drags elsewhere follow normal routing.
        /// </summary>
        private void MainView_OnPreviewDragOver(object sender, DragEventArgs e)
        {
            if (IsFileDropOverDocument(e))
            {
                MainView_OnDragOver(sender, e);
            }
        }

        private void MainView_OnPreviewDrop(object sender, DragEventArgs e)
        {
            if (IsFileDropOverDocument(e))
            {
                MainView_OnDrop(sender, e);
            }
        }

        private static bool IsFileDropOverDocument(DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return false;
            }

            // Walks up from the element under the pointer until it reaches a DocumentViewerEx or
            // the root of the tree.
            for (DependencyObject current = e.OriginalSource as DependencyObject; current != null; current = GetParent(current))
            {
                if (current is DocumentViewerEx)
                {
                    return true;
                }
            }

            return false;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            // VisualTreeHelper.GetParent accepts only Visual and Visual3D, so other elements, such
            // as text content, use the logical tree.
            if (!(element is System.Windows.Media.Visual) && !(element is System.Windows.Media.Media3D.Visual3D))
            {
                return LogicalTreeHelper.GetParent(element);
            }

            return System.Windows.Media.VisualTreeHelper.GetParent(element);
        }

        private void MainView_OnDragOver(object sender, DragEventArgs e)
        {
            // Without a view model the licence test counts as false, so the drag shows no drop
            // effect.
            bool allow = (DataContext as MainViewModel)?.License.IsLicensed ?? false;
            e.Effects = allow && e.Data.GetDataPresent(DataFormats.FileDrop) ?
                DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void MainView_OnDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            var viewModel = DataContext as MainViewModel;
            // When the file list or the view model is missing, the event is left unhandled.
            if (files == null || viewModel == null)
            {
                return;
            }

            e.Handled = true;
            Activate();
            // Each dropped file is opened in the order given.
            foreach (var file in files)
            {
                viewModel.OpenFile(file);
            }
        }

        public void CreateAndShowFullscreenView(MainViewModel fullscreen)
        {
            // Owned by this window, so it stays above it and opens centered on it.
            _fullscreenMainView = new FullscreenMainView { DataContext = fullscreen, Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            _fullscreenMainView.Show();
        }

        public void CloseFullscreenView()
        {
            // Must follow CreateAndShowFullscreenView; the field is cleared so the next call
            // creates a fresh view.
            _fullscreenMainView.Close();
            _fullscreenMainView = null;
        }
    }
}
