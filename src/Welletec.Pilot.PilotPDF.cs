/*
 * Runs the WPF desktop application and the dialogs it shows. App's constructors restore saved
 * settings, then apply the theme and the UI culture. OnStartup may install an update package and
 * exit, or pass the command line to an instance that is already running, before it shows the main
 * window behind a splash screen. App also answers the updater's queries and lends its settings to
 * the rest of the program. DialogService is created by App and kept in a static field. It builds
 * the modal windows, file pickers and error dialogs, and its settings dialogs read and save
 * through App.
 */
namespace Welletec.Pilot.PilotPDF {
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// Serves as the application object, the settings provider and the updatable app, so one
    /// instance is passed wherever any of these roles is needed.
    /// </summary>
    public class App : System.Windows.Application, IApplicationSettingsProvider, Welletec.Pilot.Updater.Interface.IUpdatableApp {
        
        /// <summary>
        /// Longest time OnStartup blocks while waiting for the license login; once 1.5 seconds
        /// pass, startup goes on whether or not the wait handle was signalled.
        /// </summary>
        private static readonly TimeSpan STARTUP_LICENSE_WAIT = TimeSpan.FromSeconds(1.5);

        /// <summary>
        /// The start of an update package's name, followed by its version, as in GetTag.
        /// </summary>
        public const string Name = "pilotpdf-";
        
        /// <summary>
        /// Static, so the static constructor can log before any App instance exists.
        /// </summary>
        public static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(App));
        
        /// <summary>
        /// Built in the constructor from DialogService and fed by ShowException with each unhandled
        /// dispatcher exception.
        /// </summary>
        private readonly ExceptionHandler _exceptionHandler;

        /// <summary>
        /// Restore fills this object in the constructor and SaveSettings writes it; Settings
        /// returns the same object, so callers' edits are what gets saved.
        /// </summary>
        private readonly ApplicationSettings _applicationSettings = new ApplicationSettings();

        /// <summary>
        /// Set by both ShutdownProcess overloads; OnStartup returns at once when it is already
        /// true.
        /// </summary>
        private bool _closing;
        
        /// <summary>
        /// Static, but reassigned by every App constructor; the startup error handler in OnStartup
        /// reads it.
        /// </summary>
        private static IDialogService DialogService;

        /// <summary>
        /// Created in OnStartup after the update check, so it is still null if startup exits for an
        /// update; OnExit therefore disposes it with a null check.
        /// </summary>
        private SingleInstance _singleInstance;
        /// <summary>
        /// Target of activation requests from later instances; set before the view model is built,
        /// so it can be non-null even if startup then fails.
        /// </summary>
        private MainView _mainView;

        /// <summary>
        /// Makes InitializeComponent load app.xaml at most once per instance.
        /// </summary>
        private bool _contentLoaded;

        public ApplicationSettings Settings
        {
            get { return _applicationSettings; }
        }

        /// <summary>
        /// Writes the whole current settings object through the shared serializer; DialogService
        /// calls it after the proxy dialog is accepted.
        /// </summary>
        public void SaveSettings()
        {
            Welletec.Pilot.Common.SettingsSerializer.Current.Save(Settings);
        }
        
        /// <summary>
        /// Runs once, before the first App is constructed. It starts the color scheme with the
        /// Standard theme, which the instance constructor replaces with the saved theme. It also
        /// raises ToolTip ShowDuration to int.MaxValue milliseconds for every DependencyObject, so
        /// tooltips in practice never time out.
        /// </summary>
        static App()
        {
            Logger.Info(Welletec.Pilot.Common.LocalEnvironment.GetInfo());
            Welletec.Pilot.Theme.ColorScheme.ColorScheme.Initialize(Welletec.Pilot.Theme.AccentColor.Value, Welletec.Pilot.Themes.ThemeNames.Standard);
            Welletec.Pilot.VisualElements.Tools.LayoutSerializer.SetApplicationSettingsSerializer(new Welletec.Pilot.Common.SettingsSerializer(new Welletec.Pilot.Common.SettingsStoreFactory(null), new Welletec.Pilot.VisualElements.Tools.VisualElementsKnownTypeProvider(), Welletec.Pilot.Common.SpecialDirectoryProvider.ProductName));
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(System.Windows.DependencyObject), new FrameworkPropertyMetadata(int.MaxValue));
        }

        /// <summary>
        /// Order matters: the dialog service must exist before the exception handler that uses it,
        /// and settings must be restored before the theme and culture that read them.
        /// </summary>
        public App()
        {
            Welletec.Pilot.Theme.Tools.OnAccessKeyPressedHandler.Enable();

            // The context dispatcher wraps this application's Dispatcher, which DialogService
            // exposes as UiThreadDispatcher.
            DialogService = new DialogService(this, new Welletec.Pilot.ClientCore.ContextDispatcher(this.Dispatcher));
            _exceptionHandler = new ExceptionHandler(DialogService);

            // Logs each exception the application reports; an IOException from writing the log is
            // swallowed rather than thrown out of the handler.
            Current.DispatcherUnhandledException += delegate(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
            {
                try { Logger.Error(e.ToString(), e.Exception); }
                catch (System.IO.IOException) { }
            };

            // Added before ShowException, so an exception is logged before the dialog appears and
            // before it is marked handled.
            this.Dispatcher.UnhandledException += delegate (object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
            {
                try { Logger.Error(e.ToString(), e.Exception); }
                catch (System.IO.IOException) { }
            };
            // ShowException marks the exception handled, so the application keeps running after
            // the error dialog closes.
            this.Dispatcher.UnhandledException += ShowException;

            // Restore fills the existing settings object in place, and the color scheme is then
            // set up again with the user's saved theme.
            Welletec.Pilot.Common.SettingsSerializer.Current.Restore(Settings);
            Welletec.Pilot.Theme.ColorScheme.ColorScheme.Initialize(Welletec.Pilot.Theme.AccentColor.Value, Settings.Theme);

            // Records the culture in effect before this constructor changes it.
            Logger.Info("Предыдущая локализация" + System.Globalization.CultureInfo.CurrentCulture.ToString());
            // A saved Language is used as a culture name, and an unknown name makes the
            // CultureInfo constructor throw; with no saved language, the shared helper chooses
            // among supported cultures.
            var cultureInfo = _applicationSettings.Language != null ? new System.Globalization.CultureInfo(_applicationSettings.Language) : Welletec.Pilot.Common.ApplicationCultureInfo.GetCurrentCultureFromSupported();
            if (_applicationSettings.Language != null)
            {
                Logger.Info("Локализация установлена пользователем" + cultureInfo.ToString());
            }
            else
            {
                Logger.Info("Локализация не установлена пользователем. Установлена локализация из файла текущего клиента:" + cultureInfo.ToString());
            }
            // Both the formatting culture and the UI culture are set on the thread constructing
            // App, which is the thread that later runs the application, so resource strings loaded
            // later follow this choice.
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        /// <summary>
        /// Runs in this order: update check, hand-off to a running instance, splash screen, license
        /// login, start of the listener, /version handling, then the main window. Each early exit
        /// ends the process without showing a window.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (_closing) return;

            // An update failure does not stop startup; it is kept and shown only after the main
            // window has rendered.
            System.Exception onStartUpdateException = null;
            try
            {
                var updatePilotPdf = new OnStartUpdatePilotPdf();
                var updatePackage = updatePilotPdf.GetUpdatePackage(this);
                // A non-null package means an update is available; it is installed, and this
                // process shuts down without showing any window.
                if (updatePackage != null)
                {
                    updatePilotPdf.UpdateAndRestart(updatePackage, this);
                    ShutdownProcess();
                    return;
                }
            }
            catch (System.Exception exception)
            {
                // The localized message tells the user the updater is missing or stopped, and the
                // original failure stays as the inner exception for the log.
                onStartUpdateException = new System.Exception(Welletec.Pilot.PilotPDF.Properties.Resources.PilotUpdaterNotInstalledOrStopped, exception);
            }

            _singleInstance = new SingleInstance();
            // Only a second instance that succeeds in sending its arguments exits; if sending
            // fails, it goes on as a normal instance with its own window.
            if (!_singleInstance.IsFirst && SendToRunningInstance())
            {
                ShutdownProcess();
                return;
            }

            // Show(false) turns off auto-close, so the splash stays up until it is closed on first
            // render or when window creation fails.
            var splashScreen = new SplashScreen(Welletec.Pilot.Common.AppearenceManager.GetSplashPath());
            // Starts the license login after the splash is visible; the wait that follows is
            // bounded by STARTUP_LICENSE_WAIT.
            splashScreen.Show(false);

            ((IAsyncResult)Licensing.PilotPdfLicense.BeginStartupLogin(Settings))
                .AsyncWaitHandle.WaitOne(STARTUP_LICENSE_WAIT);

            // Subscribes before Listen, so a request that arrives as soon as listening starts
            // still has a handler.
            _singleInstance.OpenRequested += OnOpenRequestedByAnotherInstance;
            _singleInstance.Listen();

            base.OnStartup(e);

            // Expects the version right after the flag: "/version 1.2.3" saves 1.2.3. A trailing
            // "/version" with no value gives IndexOutOfRangeException, which is rethrown with a
            // note that there are too few arguments.
            if (e.Args.Contains("/version"))
            {
                try
                {
                    var versionString = e.Args[Array.IndexOf(e.Args, "/version") + 1];
                    Welletec.Pilot.Common.Utils.ClientVersionExtension.SaveFakeVersion(new System.Version(versionString));
                }
                catch (System.Exception ex) when (ex is ArgumentException || ex is IndexOutOfRangeException)
                {
                    throw new System.Exception(ex.Message + "\nКоличество аргументов меньше, чем требует команда");
                }
            }

            MainView view;
            MainViewModel mainViewModel;
            // If the window or view model cannot be built, the splash is closed at once so it is
            // not left on screen, then the exception is rethrown.
            try
            {
                view = new MainView();
                _mainView = view;
                mainViewModel = new MainViewModel(DialogService, this, this);
            }
            catch
            {
                splashScreen.Close(TimeSpan.Zero);
                throw;
            }

            // The three ContentRendered handlers run in the order they are added: close the
            // splash, set the closing flag, then report any update error.
            view.ContentRendered += delegate(object s, EventArgs a)
            {
                splashScreen.Close(TimeSpan.Zero);
            };
            view.ContentRendered += delegate(object s, EventArgs a)
            {
                ShutdownProcess(false);
            };

            view.DataContext = mainViewModel;
            view.ContentRendered += delegate(object sender, EventArgs args)
            {
                if (onStartUpdateException != null)
                {
                    Logger.Error(onStartUpdateException.Message, onStartUpdateException);
                    // Dispatcher.CurrentDispatcher here is the UI thread's dispatcher, because
                    // ContentRendered is raised on that thread; Invoke runs the dialog
                    // synchronously.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => DialogService.ShowError(onStartUpdateException.Message));
                }
            };
            view.Show();
        }

        /// <summary>
        /// Releases the single-instance object and logs out of the license before the base exit
        /// logic runs.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            _singleInstance?.Dispose();
            Licensing.PilotPdfLicense.Logout();
            base.OnExit(e);
        }

        /// <summary>
        /// Handles a message sent by another instance's SendToRunningInstance. BeginInvoke queues
        /// the work on the UI dispatcher, so the window is touched there whichever thread raised
        /// the event.
        /// </summary>
        private void OnOpenRequestedByAnotherInstance(object sender, string message)
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Не должно быть, но на всякий случай делаем проверку
                if (_mainView == null) return;

                // Restores a minimized window. Setting Topmost to true and then false brings the
                // window to the front without leaving it always on top.
                if (_mainView.WindowState == WindowState.Minimized) 
                    _mainView.WindowState = WindowState.Normal;
                _mainView.ShowWindow();
                _mainView.Topmost = true;
                _mainView.Topmost = false;

                (_mainView.DataContext as MainViewModel)?.RunLaunchParameters(InputParametersReader.FromMessage(message));
            }));
        }

        /// <summary>
        /// Sends the full command line, including the program path that GetCommandLineArgs puts
        /// first. False means no running instance took the message.
        /// </summary>
        private static bool SendToRunningInstance()
        {
            return SingleInstance.TrySend(InputParametersReader.ToMessage(System.Environment.GetCommandLineArgs()));
        }

        /// <summary>
        /// Only sets the closing flag; Shutdown is not called and the process keeps running.
        /// </summary>
        private void ShutdownProcess(bool isMainWindowActivationRequired)
        {
            _closing = true;
        }

        /// <summary>
        /// Sets the flag before Shutdown, so an OnStartup that runs afterwards returns at once;
        /// Shutdown ends Run and leads to OnExit.
        /// </summary>
        private void ShutdownProcess()
        {
            _closing = true;
            Shutdown();
        }
        
        /// <summary>
        /// Setting Handled stops the dispatcher from treating the exception as fatal once the
        /// handler has processed it.
        /// </summary>
        private void ShowException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            _exceptionHandler.Process(e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// The tag must start with Name; the part after the prefix is the version reported to the
        /// updater.
        /// </summary>
        public string GetTag()
        {
            return "pilotpdf-15.0.0";
        }

        /// <summary>
        /// Follows the bitness of the process, not of the operating system: a 32-bit process on
        /// 64-bit Windows reports "x86".
        /// </summary>
        public string GetPlatform()
        {
            return System.Environment.Is64BitProcess ? "x64" : "x86";
        }

        public string GetProductName()
        {
            return "Welletec.Pilot.PilotPDF";
        }

        public string GetLocalUpdatePath()
        {
            return Welletec.Pilot.Common.SpecialDirectoryProvider.GetLocalUpdateDirectory();
        }

        /// <summary>
        /// File location of the assembly that contains App.
        /// </summary>
        public string GetApplicationPath()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().Location;
        }
        
        /// <summary>
        /// Loads the resources declared in app.xaml into this instance once; later calls return at
        /// once because of _contentLoaded.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Welletec.Pilot.PilotPDF;component/app.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.2.0")]
        [global::System.STAThreadAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static void Main() {
            // The constructor (settings, theme, culture) runs first, then the XAML resources load,
            // then Run starts the message loop and raises OnStartup.
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
    
    /// <summary>
    /// Answers each query with the matching shared environment or error-message helper.
    /// </summary>
    internal class AppInfoProvider : Welletec.Pilot.VisualElements.Dialogs.IAppInfoProvider
    {
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public System.Type[] FilteredExceptions { get; set; }

        public string GetLogFolder()
        {
            return Welletec.Pilot.Common.SpecialDirectoryProvider.GetLogFolder();
        }

        public string GetProductInfo()
        {
            return Welletec.Pilot.Common.LocalEnvironment.GetProductInfo();
        }

        public string GetOperatingSystemInfo()
        {
            return Welletec.Pilot.Common.LocalEnvironment.GetOperatingSystemInfo();
        }

        public string GetExceptionInfo(System.Exception e)
        {
            return Welletec.Pilot.Common.ErrorMessageBuilder.GetExceptionInfo(e);
        }
    }

    public class ConnectionStateToVisiblityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unboxing null or a value of another type throws, and the catch turns that into
                // Visible, so only DownloadInProgress collapses the element.
                var state = (PilotPdfUpdateState)value;
                return state.Equals(PilotPdfUpdateState.DownloadInProgress) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (System.Exception)
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Conversion runs one way only; two-way bindings that push a value back get
        /// NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Every method blocks until its dialog closes. Out parameters are assigned in finally blocks,
    /// so they hold a value on cancel too.
    /// </summary>
    internal class DialogService : IDialogService
    {
        private readonly IApplicationSettingsProvider _settingsProvider;
        /// <summary>
        /// The minimums apply to every window built by GetWindowToShow; the default 800×600 size is
        /// used only for resizable ones.
        /// </summary>
        private const int MIN_WINDOW_WIDTH = 200;
        private const int MIN_WINDOW_HEIGHT = 100;
        private const int DEFAULT_WINDOW_WIDTH = 800;
        private const int DEFAULT_WINDOW_HEIGHT = 600;

        /// <summary>
        /// Add and remove go to the thread-safe weak event store, and
        /// OnClickSubmitOnConnectDialogEvent raises it with empty arguments.
        /// </summary>
        public event System.EventHandler<System.EventArgs> ClickSubmitOnConnectDialogEvent
        {
            add { _clickSubmitOnConnectDialogEvent.Add(value); }
            remove { _clickSubmitOnConnectDialogEvent.Remove(value); }
        }

        public void OnClickSubmitOnConnectDialogEvent()
        {
            _clickSubmitOnConnectDialogEvent.Raise(this, System.EventArgs.Empty);
        }

        private readonly Welletec.Pilot.Common.FastSmartWeakEventThreadSafe<System.EventHandler<System.EventArgs>> _clickSubmitOnConnectDialogEvent =
            new Welletec.Pilot.Common.FastSmartWeakEventThreadSafe<System.EventHandler<System.EventArgs>>();

        public DialogService(IApplicationSettingsProvider settingsProvider, Welletec.Pilot.Common.IContextThreadDispatcher dispatcher)
        {
            _settingsProvider = settingsProvider;
            UiThreadDispatcher = dispatcher;
        }

        /// <summary>
        /// Returns true only if the dialog was accepted and the view model asks for an update
        /// check; otherwise false, never null.
        /// </summary>
        public System.Nullable<bool> ShowGeneralSettingsDialog()
        {
            var settingsViewModel = new SettingsDialogViewModel(_settingsProvider, this);
            var settingsWindow = new SettingsDialogView { DataContext = settingsViewModel };
            settingsWindow.SetParentWindow(Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow());
            var result = settingsWindow.ShowDialog();
            return result.HasValue && result.Value && settingsViewModel.IsNeedCheckUpdate;
        }

        /// <summary>
        /// The dialog edits Settings.ProxyParams directly; the settings are saved only when the
        /// dialog returns true.
        /// </summary>
        public System.Nullable<bool> ShowInternetProxySettingsDialog()
        {
            var view = new Welletec.Pilot.VisualElements.UpdateServerSettingsDialogView();
            view.SetParentWindow(Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow());

            var viewModel = new Welletec.Pilot.VisualElements.UpdateServerSettingsDialogViewModel(_settingsProvider.Settings.ProxyParams, view);
            view.ViewModel = viewModel;

            var result = view.ShowDialog() == true;
            if (result)
            {
                _settingsProvider.SaveSettings();
            }

            return result;
        }

        /// <summary>
        /// A missing directory falls back to My Documents. "report.pdf" becomes FileName "report"
        /// and DefaultExt ".pdf". filePath is whatever the dialog holds afterwards, so on cancel it
        /// can still be "report".
        /// </summary>
        public System.Nullable<bool> ShowSaveFileDialog(
            string fileName, string directory, out string filePath, string filter, string title)
        {
            if (!System.IO.Directory.Exists(directory))
            {
                directory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = title,
                FileName = System.IO.Path.GetFileNameWithoutExtension(fileName),
                DefaultExt = System.IO.Path.GetExtension(fileName),
                Filter = filter,
                InitialDirectory = directory
            };
            try
            {
                return dialog.ShowDialog();
            }
            finally
            {
                filePath = dialog.FileName;
            }
        }

        /// <summary>
        /// filePath is set from the dialog in every outcome, including cancel.
        /// </summary>
        public System.Nullable<bool> ShowOpenFileDialog(string title, string filter, out string filePath)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Title = title, Filter = filter };

            try
            {
                var parentWindow = Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow();
                return dialog.ShowDialog(parentWindow);
            }
            finally
            {
                filePath = dialog.FileName;
            }
        }

        /// <summary>
        /// The parent handle is IntPtr.Zero when there is no owner window. Returns true exactly
        /// when the picker returns a non-null path, so the result is never null.
        /// </summary>
        public System.Nullable<bool> ShowOpenDirectoryDialog(string title, out string directory)
        {
            var parentWindow = Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow();
            var handle = parentWindow != null ? new System.Windows.Interop.WindowInteropHelper(parentWindow).Handle : IntPtr.Zero;
            directory = VisualElements.Tools.FolderPicker.Show(handle, title: title);

            return directory != null;
        }

        /// <summary>
        /// Multiselect is on, and a null initial directory becomes empty. filePaths is built from
        /// FileNames in every outcome.
        /// </summary>
        public System.Nullable<bool> ShowOpenFileDialog(string title, string filter, string initialDirectory,
            out System.Collections.Generic.List<string> filePaths)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = title,
                Filter = filter,
                Multiselect = true,
                InitialDirectory = initialDirectory ?? string.Empty
            };
            try
            {
                var parentWindow = Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow();
                return dialog.ShowDialog(parentWindow);
            }
            finally
            {
                filePaths = dialog.FileNames.ToList();
            }
        }

        /// <summary>
        /// The icon and the builder come from the entry assembly, while ShowError uses the assembly
        /// that holds App.
        /// </summary>
        public void ShowException(System.Exception exception)
        {
            var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            var icon = VisualElements.Tools.ImageLoader.LoadIcon(entryAssembly.GetName().Name, "images/icon.png", 16);
            var viewModelBuilder = new VisualElements.Dialogs.ExceptionDialogViewModelBuilder(entryAssembly);
            var exceptionViewModel = viewModelBuilder.Exception(exception, icon);
            var exceptionDialog = new VisualElements.Dialogs.ExceptionDialog { DataContext = exceptionViewModel };
            exceptionDialog.ShowDialog();
        }

        public void ShowError(string message, string processName = null, object additionalContent = null)
        {
            var viewerAssembly = typeof(App).Assembly;
            var icon = VisualElements.Tools.ImageLoader.LoadIcon(viewerAssembly.GetName().Name, "images/icon.png", 16);
            var viewModelBuilder = new VisualElements.Dialogs.ExceptionDialogViewModelBuilder(viewerAssembly);
            var exceptionViewModel = viewModelBuilder.Error(message, processName, VisualElements.Dialogs.ExceptionLevel.Error, icon, additionalContent);
            var exceptionDialog = new VisualElements.Dialogs.ExceptionDialog { DataContext = exceptionViewModel };
            exceptionDialog.ShowDialog();
        }

        public System.Nullable<bool> ShowAboutDialog()
        {
            var aboutViewModel = new AboutDialog.AboutDialogViewModel("Welletec.Pilot.PilotPDF", Welletec.Pilot.Common.SpecialDirectoryProvider.GetLogFolder());
            var aboutDialog = new Dialogs.AboutDialog.AboutDialogView { DataContext = aboutViewModel };
            aboutDialog.SetParentWindow(Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow());
            return aboutDialog.ShowDialog();
        }

        /// <summary>
        /// Follows ShowActionConfirmationDialogWithCancel, so a press of No comes back as null.
        /// </summary>
        public System.Nullable<bool> ShowSaveChangesConfirmation(string filename)
        {
            return ShowActionConfirmationDialogWithCancel(Properties.Resources.ConfirmationToSaveChangesTitle,
                string.Format(Properties.Resources.ConfirmationToSaveChangesMessage, filename),
                VisualElements.Properties.Resources.YesString,
                VisualElements.Properties.Resources.NoString,
                VisualElements.Properties.Resources.CancelString);
        }

        /// <summary>
        /// The dialog's result is returned unchanged.
        /// </summary>
        public System.Nullable<bool> ShowQuestion(string title, string message, string yesButtonCaption, string noButtonCaption)
        {
            var messageBoxModel = new VisualElements.Dialogs.Messagebox.YesNoCancelMessageBoxModel(title, message, MessageBoxButton.YesNo, yesButtonCaption, string.Empty, noButtonCaption);
            var dialog = new VisualElements.Dialogs.Messagebox.YesNoCancelMessageBoxView { DataContext = messageBoxModel };
            var options = new VisualElements.Dialogs.DialogOptions(title, false, VisualElements.Dialogs.WindowStyle.Default);
            return ShowDialog(dialog, options);
        }

        /// <summary>
        /// Pressing No returns null whatever the window result was; any other outcome returns the
        /// window's own result.
        /// </summary>
        public System.Nullable<bool> ShowActionConfirmationDialogWithCancel(string title, string message, string yesButtonCaption, string noButtonCaption, string cancelButtonCaption)
        {
            var messageBoxModel = new VisualElements.Dialogs.Messagebox.YesNoCancelMessageBoxModel(title, message, MessageBoxButton.YesNoCancel, yesButtonCaption, noButtonCaption, cancelButtonCaption);
            var dialog = new VisualElements.Dialogs.Messagebox.YesNoCancelMessageBoxView{ DataContext = messageBoxModel };
            var options = new VisualElements.Dialogs.DialogOptions(title, false, VisualElements.Dialogs.WindowStyle.Default);
            var result = ShowDialog(dialog, options);
            if (messageBoxModel.IsNoPressed)
                return null;
            return result;
        }

        /// <summary>
        /// If the help file is missing, an error naming its path is shown and nothing is started;
        /// otherwise the path goes to Process.Start.
        /// </summary>
        public void ShowHelp()
        {
            var helpFilePath = Welletec.Pilot.Common.SpecialDirectoryProvider.HelpFilename;
            if (!System.IO.File.Exists(helpFilePath))
            {
                ShowError(string.Format(Properties.Resources.CannotFindHelpFileFormat, helpFilePath));
                return;
            }
            System.Diagnostics.Process.Start(helpFilePath);
        }

        /// <summary>
        /// True only when the dialog was accepted, never null.
        /// </summary>
        public System.Nullable<bool> ShowUserNameSelectionDialog()
        {
            var viewModel = new Dialogs.UserNameSelectionDialog.UserNameSelectionViewModel(_settingsProvider);
            var view = new Dialogs.UserNameSelectionDialog.UserNameSelectionView { DataContext = viewModel };
            view.SetParentWindow(Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow());
            var result = view.ShowDialog();
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// password is read from the view model after the dialog closes, whether it was accepted or
        /// not; isRetry is passed to the view model as IsRetry.
        /// </summary>
        public System.Nullable<bool> ShowPasswordDialog(string fileName, bool isRetry, out string password)
        {
            var passwordViewModel = new Dialogs.PasswordDialog.PasswordViewModel(fileName) { IsRetry = isRetry };
            var passwordView = new Dialogs.PasswordDialog.PasswordView { DataContext = passwordViewModel };
            passwordView.SetParentWindow(Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow());
            try
            {
                return passwordView.ShowDialog();
            }
            finally
            {
                password = passwordViewModel.Password;
            }
        }

        /// <summary>
        /// The chosen compare mode is applied only when the dialog was accepted, but both paths are
        /// returned in every case.
        /// </summary>
        public System.Nullable<bool> ShowCompareDocumentsDialog(string fileFilter, XpsRender.Compare.ICompareMode compareMode, out string firstDocumentPath, out string secondDocumentPath)
        {
            var viewModel = new Dialogs.CompareDocumentsDialog.CompareDocumentsViewModel(this, fileFilter, compareMode);
            var view = new Dialogs.CompareDocumentsDialog.CompareDocumentsView { DataContext = viewModel };
            view.SetParentWindow(Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow());
            try
            {
                var dialogResult = view.ShowDialog();
                if (dialogResult == true)
                {
                    viewModel.ApplyCompareMode();
                }
                return dialogResult;
            }
            finally
            {
                firstDocumentPath = viewModel.FirstDocumentPath;
                secondDocumentPath = viewModel.SecondDocumentPath;
            }
        }

        /// <summary>
        /// Null options fall back to the defaults. A non-zero ParentWindow handle becomes the
        /// window's Win32 owner through WindowInteropHelper before the dialog opens.
        /// </summary>
        public System.Nullable<bool> ShowDialog(object content, VisualElements.Dialogs.DialogOptions options = null)
        {
            options = options ?? VisualElements.Dialogs.DialogOptions.DefaultDialogOptions;
            var window = GetWindowToShow(content, options);
            if (options.ParentWindow != IntPtr.Zero)
            {
                var helper = new System.Windows.Interop.WindowInteropHelper(window);
                helper.Owner = options.ParentWindow;
            }
            return window.ShowDialog();
        }

        /// <summary>
        /// result stays null unless a role was selected. The resizable options first give 800×600
        /// in GetWindowToShow, which the explicit 400×200 then replaces.
        /// </summary>
        public System.Nullable<bool> ShowRolePickerDialog(System.Collections.Generic.IEnumerable<Common.Role> roles, out string result)
        {
            var rolePickerView = new XpsRender.RolePickerDialog.RolePickerView();
            var rolePickerViewModel = new XpsRender.RolePickerDialog.RolePickerViewModel(roles);
            rolePickerView.DataContext = rolePickerViewModel;

            result = null;
            try
            {
                var options = new VisualElements.Dialogs.DialogOptions(Properties.Resources.DocumentSigning, true, VisualElements.Dialogs.WindowStyle.Default);
                var window = GetWindowToShow(rolePickerView, options);
                window.Height = 200;
                window.Width = 400;
                return window.ShowDialog();
            }
            finally
            {
                if (rolePickerViewModel.SelectedRole != null)
                {
                    result = rolePickerViewModel.SelectedRole.Value;
                }
            }
        }

        /// <summary>
        /// The dispatcher App passes in, wrapping the application's Dispatcher.
        /// </summary>
        public Common.IContextThreadDispatcher UiThreadDispatcher { get; }

        /// <summary>
        /// Default style gives a DialogWindow, other styles a PureWindow. An empty options title
        /// binds the window title to the content's Title property when the content provides one.
        /// Resizable windows start at 800×600 with a resize grip; fixed ones size to their content.
        /// </summary>
        protected Window GetWindowToShow(object content, VisualElements.Dialogs.DialogOptions options)
        {
            Window window = options.WindowStyle == VisualElements.Dialogs.WindowStyle.Default
                ? new Theme.Controls.DialogWindow()
                : new Theme.Controls.PureWindow();
            if (string.IsNullOrEmpty(options.Title))
            {
                if (content is VisualElements.Controls.Windows.ITitleProvider)
                {
                    window.SetBinding(
                        Window.TitleProperty,
                        new System.Windows.Data.Binding(nameof(Microsoft.Win32.SaveFileDialog.Title)) { Source = content });
                }
            }
            else
            {
                window.Title = options.Title;
            }
            // The automation id takes the title value at this moment, so a bound title that
            // changes later does not update it.
            window.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, window.Title);
            window.Content = content;
            window.MinWidth = MIN_WINDOW_WIDTH;
            window.MinHeight = MIN_WINDOW_HEIGHT;
            window.Width = options.IsResizable ? DEFAULT_WINDOW_WIDTH : double.NaN;
            window.Height = options.IsResizable ? DEFAULT_WINDOW_HEIGHT : double.NaN;
            window.ShowInTaskbar = false;
            window.SizeToContent = options.IsResizable ? SizeToContent.Manual : SizeToContent.WidthAndHeight;
            window.ResizeMode = options.IsResizable ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize;
            // FrameworkElement content lends its own DataContext to the window; any other content
            // object becomes the DataContext itself.
            window.DataContext = content is FrameworkElement ? ((FrameworkElement)content).DataContext : content;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Only DialogWindow gets the current owner window; a PureWindow is left without one.
            if (window is Theme.Controls.DialogWindow dialogWindow)
            {
                dialogWindow.SetParentWindow(Welletec.Pilot.Theme.Tools.LayoutHelper.GetOwnerWindow());
            }

            return window;
        }
    }
}
