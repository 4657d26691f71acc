/*
 * Main-window view model: it tracks which document tab is active, exposes the menu commands,
 * enforces the license, keeps the recent-files list and coordinates side-by-side comparison of two
 * documents. File opening runs through OpenFile and OpenFolder, which prepare the input (signature
 * container content, image-to-PDF, OXPS-to-XPS, PDF password), pick a tab, record the requested
 * path in _openingFiles and start the tab's Open. When a tab reports completion through
 * OnDocumentLoaded, its requested path moves to the recent list and any pending comparison starts.
 * SetTabHost must be called once for multi-tab behaviour; while _tabHost is null, most operations
 * act only on the single ActiveDocument and comparison does not start. Launch parameters that
 * arrive before licensing are queued and replayed by OnLicensed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Pdf;
using Welletec.Pilot.Common.Signatures;
using Welletec.Pilot.DocumentComparer;
using Welletec.Pilot.DocumentComparer.Compare;
using Welletec.Pilot.PilotPDF.Licensing;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.PilotPDF.Signature;
using Welletec.Pilot.PilotPDF.Tabs;
using Welletec.Pilot.PilotPDF.Tabs.StartPage;
using Welletec.Pilot.Theme;
using Welletec.Pilot.UpdateManager;
using Welletec.Pilot.Updater.Interface;
using Welletec.Pilot.VisualElements.Tools;
using Welletec.Pilot.XpsRender;
using Welletec.Pilot.XpsRender.TileRender;
using Welletec.Pilot.XpsRender.Tools;
using Microsoft.Practices.Prism.Commands;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Welletec.Pilot.PilotPDF
{
    /// <summary>
    /// The IUpdatableViewer members near the end pass straight through to ActiveDocument, so they
    /// act on whichever tab is active when called.
    /// </summary>
    public class MainViewModel : PropertyChangedBase, IUpdatableViewer
    {
        /// <summary>
        /// Command-line parameter sets received while unlicensed, kept in arrival order; OnLicensed
        /// replays them and empties the list.
        /// </summary>
        private readonly List<string[]> _pendingLaunches = new List<string[]>();
        private DelegateCommand _exitCommand;
        private DelegateCommand _showOptionsDialogCommand;
        /// <summary>
        /// Replaced by OnActiveDocumentChanged with the product name plus the active tab's title
        /// whenever that title is non-empty.
        /// </summary>
        private string _title = SpecialDirectoryProvider.ProductName;
        private PilotPdfUpdatePanelViewModel _pilotPdfUpdatePanelViewModel;
        /// <summary>
        /// Null until SetTabHost runs. With no host, ExitCompare, FindComposer and Shutdown fall
        /// back to the active tab alone, while BeginCompare and TryShowOpened do nothing.
        /// </summary>
        private IDocumentTabHost _tabHost;
        private DocumentTabViewModel _activeDocument;
        /// <summary>
        /// Second file of a comparison whose first file is still loading. OnDocumentLoaded consumes
        /// it, and ExitCompare and OpenAndCompare clear it when it is no longer needed.
        /// </summary>
        private string _pendingComparePath;
        /// <summary>
        /// Maps a tab to the path the user asked to open (the original path, not a converted temp
        /// file), from the Open call until the tab finishes loading or closes. IsShowing uses it so
        /// a file still loading counts as already shown, and RememberOpenedFile uses it to add the
        /// requested path to the recent list.
        /// </summary>
        private readonly Dictionary<DocumentTabViewModel, string> _openingFiles = new Dictionary<DocumentTabViewModel, string>();

        public PilotPdfUpdatePanelViewModel PilotPdfUpdatePanelViewModel
        {
            get { return _pilotPdfUpdatePanelViewModel; }
            private set { _pilotPdfUpdatePanelViewModel = value; NotifyOfPropertyChange(() => PilotPdfUpdatePanelViewModel); }
        }

        public DocumentTabViewModel ActiveDocument
        {
            get { return _activeDocument; }
            private set
            {
                // Reassigning the same tab is a no-op, so no property change or title refresh
                // fires.
                if (ReferenceEquals(_activeDocument, value))
                    return;

                // Only the active tab's DocumentChanged is subscribed, so background tabs never
                // rewrite the window title or command states.
                if (_activeDocument != null)
                    _activeDocument.DocumentChanged -= OnActiveDocumentChanged;

                _activeDocument = value;

                if (_activeDocument != null)
                    _activeDocument.DocumentChanged += OnActiveDocumentChanged;

                NotifyOfPropertyChange(() => ActiveDocument);
                // Refreshes the title and command availability for the newly active tab at once,
                // as if it had raised DocumentChanged.
                OnActiveDocumentChanged(this, EventArgs.Empty);
            }
        }

        public string WindowTitle
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyOfPropertyChange(() => WindowTitle);
            }
        }

        private DelegateCommand _toggleFullscreenCommand;
        private DelegateCommand _openFileCommand;
        private DelegateCommand _closeFileCommand;
        private DelegateCommand _saveFileCommand;
        private DelegateCommand _saveFileAsCommand;
        private DelegateCommand _printCommand;
        private DelegateCommand _aboutCommand;
        private DelegateCommand _showLicenseCommand;
        private DelegateCommand _checkForUpdatesCommand;
        private DelegateCommand _helpCommand;
        private DelegateCommand _compareWithCommand;
        private DelegateCommand _openFolderCommand;

        public ObservableCollection<RecentFileViewModel> RecentFileItems { get; } = new ObservableCollection<RecentFileViewModel>();
        public ICommand OpenFileCommand { get { return _openFileCommand; } }
        public ICommand OpenFolderCommand { get { return _openFolderCommand; } }
        public ICommand CloseFileCommand { get { return _closeFileCommand; } }
        public ICommand SaveFileCommand { get { return _saveFileCommand; } }
        public ICommand SaveFileAsCommand { get { return _saveFileAsCommand; } }
        public ICommand PrintCommand { get { return _printCommand; } }
        public ICommand ShowOptionsDialogCommand { get { return _showOptionsDialogCommand; } }
        public ICommand HelpCommand { get { return _helpCommand; } }
        public ICommand AboutCommand { get { return _aboutCommand; } }
        public ICommand ShowLicenseCommand { get { return _showLicenseCommand; } }
        public ICommand CheckForUpdatesCommand { get { return _checkForUpdatesCommand; } }
        public ICommand ExitCommand { get { return _exitCommand; } }
        public ICommand FullScreenCommand { get { return _toggleFullscreenCommand; } }
        public ICommand CompareWithCommand { get { return _compareWithCommand; } }
        internal LaunchCommandTable LaunchCommands { get; }
        public LicenseViewModel License { get; }
        internal IRecentFiles RecentFiles { get; }
        internal ICompareManager CompareManager { get; }

        public event EventHandler OnToggleFullscreenMode;

        public IDialogService DialogService { get; }

        public const string OPEN_KEY = "--open";
        public const string COMPARE_KEY = "--compare";
        public const string COMPOSE_KEY = "--compose";

        internal readonly IApplicationSettingsProvider SettingsProvider;

        public MainViewModel(IDialogService dialogService, bool isFullscreen, IApplicationSettingsProvider settingsProvider)
        {
            SettingsProvider = settingsProvider;
            DialogService = dialogService;
            License = new LicenseViewModel(settingsProvider);
            License.Licensed += OnLicensed;
            License.PageRequested += (sender, args) => ShowLicensePage();
            RecentFiles = new RecentFilesStore(settingsProvider);
            RecentFiles.Changed += (sender, args) => FillRecentFileItems();
            // Loads the paths already stored; the Changed handler subscribed above rebuilds the
            // list after later changes.
            FillRecentFileItems();
            CompareManager = new CompareManager(new PageAnalyzer(), dialogService.UiThreadDispatcher);
            InitCommands(isFullscreen);
            LaunchCommands = CreateLaunchCommands();
            // Must come after InitCommands: the setter reaches RaiseCanExecuteCommands, which
            // dereferences the command fields without null checks.
            ActiveDocument = new DocumentTabViewModel(this);
        }

        /// <summary>
        /// Updater-aware constructor: it runs the basic constructor with windowed mode, then wires
        /// the connect dialog's submit to an update check. This is the only place the update panel
        /// is created, which CheckForUpdates and the update-check handlers dereference.
        /// </summary>
        public MainViewModel(IDialogService dialogService, IUpdatableApp updatableApp, IApplicationSettingsProvider settingsProvider)
            : this(dialogService, false, settingsProvider)
        {
            dialogService.ClickSubmitOnConnectDialogEvent += CheckClientIsUpToDate;
            SettingsProvider = settingsProvider;
            PilotPdfUpdatePanelViewModel = new PilotPdfUpdatePanelViewModel(updatableApp, this, settingsProvider, new PilotPdfUpdateListener());
        }

        /// <summary>
        /// Rebuilds the whole list instead of diffing, so item view models are recreated on every
        /// change.
        /// </summary>
        private void FillRecentFileItems()
        {
            RecentFileItems.Clear();
            foreach (var path in RecentFiles.Paths)
                RecentFileItems.Add(new RecentFileViewModel(path, this));
        }

        /// <summary>
        /// Only the first host is accepted; later calls are ignored. The tab created in the
        /// constructor becomes the first tab of the main pane.
        /// </summary>
        internal void SetTabHost(IDocumentTabHost tabHost)
        {
            if (_tabHost != null)
                return;

            _tabHost = tabHost;
            _tabHost.ActiveDocumentChanged += OnTabHostActiveDocumentChanged;
            _tabHost.AddNewTabEvent += OnAddNewTabRequested;
            _tabHost.AddTab(ActiveDocument, _tabHost.GetMainDocumentPane());
        }

        private void OnAddNewTabRequested(object sender, AddTabEventArgs e)
        {
            // When unlicensed and a license-page tab already exists, that tab is focused instead
            // of adding another; if none exists, the new tab is still added.
            if (!License.IsLicensed && ActivateLicensePage())
                return;

            AddTab(e.LayoutDocumentPane);
        }

        private void OnTabHostActiveDocumentChanged(object sender, EventArgs e)
        {
            // A null active tab from the host is ignored, so ActiveDocument keeps pointing at the
            // last real tab.
            var document = _tabHost.ActiveDocument;
            if (document != null)
                ActiveDocument = document;
        }

        /// <summary>
        /// Requires _tabHost to be set; every caller checks it first.
        /// </summary>
        private DocumentTabViewModel AddTab(LayoutDocumentPane documentPane)
        {
            var document = new DocumentTabViewModel(this);
            _tabHost.AddTab(document, documentPane);
            ActiveDocument = document;
            return document;
        }

        internal IFileSaver GetFileSaver()
        {
            return ActiveDocument.GetFileSaver();
        }

        private void InitCommands(bool isFullscreen)
        {
            // The caption and icon are fixed from the starting mode; for example, starting
            // fullscreen gives the ExitFullscreen text plus the MediaPlayer_f suffix.
            // ToggleFullscreen does not update them.
            var fullscreenCaption = (isFullscreen ? XpsRender.Properties.Resources.ExitFullscreen : XpsRender.Properties.Resources.Fullscreen) + XpsRender.Properties.Resources.MediaPlayer_f;
            var fullscreenIcon = isFullscreen ? Icons.Instance.FullScreenExitIcon : Icons.Instance.FullScreenIcon;
            _toggleFullscreenCommand = new DelegateCommand(ToggleFullscreen, CanToggleFullscreen) { Caption = fullscreenCaption, Hint = fullscreenCaption, Icon = fullscreenIcon };
            // Open File and Open Folder depend only on the license, so OnLicensed refreshes them
            // separately; RaiseCanExecuteCommands leaves them out.
            _openFileCommand = new DelegateCommand(OpenFile, () => License.IsLicensed) { Caption = Resources.StartPageOpenFile, Hint = Resources.StartPageOpenFileHint, Icon = Icons.Instance.AttachDocumentIcon };
            _openFolderCommand = new DelegateCommand(OpenFolder, () => License.IsLicensed) { Caption = Resources.OpenFolder, Hint = Resources.OpenFolderHint, Icon = Icons.Instance.OpenFolderIcon };
            _closeFileCommand = new DelegateCommand(CloseFile, HasDocument) { Caption = Resources.Close, Hint = Resources.Close };
            _saveFileCommand = new DelegateCommand(() => ActiveDocument.Save(), CanSaveFile) { Caption = Resources.Save, Hint = Resources.Save, Icon = Icons.Instance.SaveIcon };
            _saveFileAsCommand = new DelegateCommand(() => ActiveDocument.SaveAs(), IsFileOpened) { Caption = Resources.SaveAs };
            _printCommand = new DelegateCommand(Print, CanPrint) { Caption = Resources.Print };
            _showOptionsDialogCommand = new DelegateCommand(ShowOptionsDialog) { Caption = Welletec.Pilot.VisualElements.Properties.Resources.GeneralSettingsCaption };
            _helpCommand = new DelegateCommand(Help) { Caption = Welletec.Pilot.VisualElements.Properties.Resources.HelpCommandCaption };
            _showLicenseCommand = new DelegateCommand(ShowLicensePage) { Caption = Resources.LicenseMenu };
            _aboutCommand = new DelegateCommand(ShowAboutDialog) { Caption = string.Format(Welletec.Pilot.VisualElements.Properties.Resources.AboutProgramFormatCaption, SpecialDirectoryProvider.FullProductName) };
            _checkForUpdatesCommand = new DelegateCommand(CheckForUpdates) { Caption = Resources.CheckForUpdates };
            _exitCommand = new DelegateCommand(Shutdown) { Caption = Welletec.Pilot.VisualElements.Properties.Resources.ExitCommandCaption };
            _compareWithCommand = new DelegateCommand(CompareWith, IsFileOpened) { Caption = Resources.CompareWith };
        }

        /// <summary>
        /// Maps each command-line key to a handler; the compose handler receives the whole file
        /// list, the others index into it.
        /// </summary>
        private LaunchCommandTable CreateLaunchCommands()
        {
            return new LaunchCommandTable()
                .Add(OPEN_KEY, 1, 1, files => OpenFile(files[0]))
                .Add(COMPARE_KEY, 2, 2, files => OpenAndCompare(files[0], files[1]))
                .Add(COMPOSE_KEY, 1, 0, AddToComposer);
        }

        internal void RunLaunchParameters(string[] commandLineParameters)
        {
            // Before licensing, parameters are queued rather than dropped so they can run after
            // activation.
            if (!License.IsLicensed)
            {
                _pendingLaunches.Add(commandLineParameters);
                return;
            }

            // Keyed parameters are tried first; otherwise InputParametersReader decides whether
            // the arguments name a plain file to open.
            if (LaunchCommands.TryRun(commandLineParameters))
                return;

            var reader = new InputParametersReader();
            if (reader.IsNeedOpenFile(commandLineParameters))
                OpenFile(reader.FilePath);
        }

        internal void ComposeDocuments()
        {
            OpenComposer();
        }

        /// <summary>
        /// Returns null when the license check fails. It reuses the active tab unless that tab is
        /// occupied and a host exists, in which case it adds a tab in the active pane.
        /// </summary>
        private DocumentTabViewModel OpenComposer()
        {
            if (!EnsureLicense())
                return null;

            var document = ActiveDocument;
            if (document.IsOccupied && _tabHost != null)
                document = AddTab(_tabHost.GetActiveDocumentPane());

            document.ShowComposer(GetOpenFileFilter());
            return document;
        }

        internal void AddToComposer(IReadOnlyList<string> filePaths)
        {
            // Missing paths are dropped silently; for example {a.pdf present, b.pdf missing} adds
            // only a.pdf, while an all-missing list shows a single error and adds nothing.
            var files = filePaths.Where(File.Exists).ToList();
            if (files.Count == 0)
            {
                DialogService.ShowError(Resources.FileIsNotFound);
                return;
            }

            // An existing composer tab is reused and brought to front; a new one is opened only
            // when none exists.
            var document = FindComposer();
            if (document == null)
            {
                document = OpenComposer();
                if (document == null)
                    return;
            }
            else if (_tabHost != null)
            {
                _tabHost.Activate(document);
                ActiveDocument = document;
            }

            document.Composer?.FilesListPreviewModel.AddFiles(files);
        }

        private DocumentTabViewModel FindComposer()
        {
            // Without a host, only the active tab can be the composer.
            if (_tabHost == null)
                return ActiveDocument?.InComposer == true ? ActiveDocument : null;

            return _tabHost.Documents.FirstOrDefault(document => document.InComposer);
        }

        internal void CompareDocuments()
        {
            if (!EnsureLicense())
                return;

            string firstPath;
            string secondPath;
            var result = DialogService.ShowCompareDocumentsDialog(GetOpenFileFilter(), CompareManager.Settings, out firstPath, out secondPath);
            // Nullable dialog result: cancel and null both stop here.
            if (result != true)
                return;

            OpenAndCompare(firstPath, secondPath);
        }

        /// <summary>
        /// Without a license, or when the second file is missing, only the first file is opened.
        /// Otherwise the second path is parked in _pendingComparePath before OpenFile, so
        /// OnDocumentLoaded can start the comparison when loading finishes asynchronously.
        /// </summary>
        internal void OpenAndCompare(string firstPath, string secondPath)
        {
            if (!EnsureLicense())
            {
                OpenFile(firstPath);
                return;
            }

            if (!File.Exists(secondPath))
            {
                DialogService.ShowError(Resources.FileIsNotFound);
                OpenFile(firstPath);
                return;
            }

            _pendingComparePath = secondPath;
            OpenFile(firstPath);

            // Still loading: the pending path stays set for OnDocumentLoaded.
            if (IsOpening(firstPath))
                return;

            // Not loading means OpenFile either found the file already shown or gave up (error,
            // cancelled password). The pending path is cleared so a later load cannot start a
            // stale comparison, and comparison begins only if the active tab really shows the
            // first file.
            _pendingComparePath = null;
            var document = ActiveDocument;
            if (document != null && document.HasDocument && IsShowing(document, firstPath))
                BeginCompare(document, secondPath);
        }

        private bool IsOpening(string filePath)
        {
            // Checks every in-flight path across all tabs, not just the active one.
            return _openingFiles.Values.Any(opening => IsSamePath(opening, filePath));
        }

        private void CompareWith()
        {
            if (!EnsureLicense())
                return;

            string secondPath;
            var result = DialogService.ShowOpenFileDialog(Resources.CompareChooseSecondDocument, GetOpenFileFilter(), out secondPath);
            if (result != true)
                return;

            // Compares the active tab with the chosen file; BeginCompare does nothing without a
            // host or a loaded document.
            BeginCompare(ActiveDocument, secondPath);
        }

        private void ExitCompare()
        {
            // Clears any parked second path so a later load does not restart the comparison.
            _pendingComparePath = null;
            CompareManager.ExitFromCompareMode();
            if (_tabHost == null)
            {
                ActiveDocument.LeaveCompare();
                RaiseCanExecuteCommands();
                return;
            }

            foreach (var document in _tabHost.Documents)
                document.LeaveCompare();

            RaiseCanExecuteCommands();
        }

        internal void OnDocumentClosed(DocumentTabViewModel document)
        {
            // Dropping the entry keeps a tab closed mid-load out of the recent list.
            _openingFiles.Remove(document);

            // Closing any tab in compare mode ends comparison for every tab.
            if (!document.InCompare)
                return;

            ExitCompare();
            document.LeaveCompare();
        }

        internal void OnDocumentLoaded(DocumentTabViewModel document)
        {
            // Runs first so the requested path reaches the recent list whichever branch follows.
            RememberOpenedFile(document);

            // When the manager is waiting for another document, this tab is the second side, such
            // as the neighbour tab opened by BeginCompare. It is added to the comparison and no
            // new comparison starts.
            if (CompareManager.WaitingForDocument())
            {
                document.GoToFirstPage();
                CompareManager.AddToCompare(document.CreateComparableRender());
                RaiseCanExecuteCommands();
                return;
            }

            if (_pendingComparePath == null)
                return;

            // Cleared before BeginCompare so this load cannot trigger the comparison twice.
            var secondPath = _pendingComparePath;
            _pendingComparePath = null;
            BeginCompare(document, secondPath);
        }

        private bool TryShowOpened(string filePath)
        {
            // Without a host, or with an empty path, nothing is reused and the caller opens the
            // file anew.
            if (_tabHost == null || string.IsNullOrEmpty(filePath))
                return false;

            var document = _tabHost.Documents.FirstOrDefault(d => IsShowing(d, filePath));
            if (document == null)
                return false;

            _tabHost.Activate(document);
            ActiveDocument = document;
            return true;
        }

        private bool IsShowing(DocumentTabViewModel document, string filePath)
        {
            string opening;
            // While a tab is loading, its requested path counts instead of the current opened
            // file, so reopening the same path during loading focuses that tab.
            var path = _openingFiles.TryGetValue(document, out opening) ? opening : document.GetCurrentOpenedFile();
            return !string.IsNullOrEmpty(path) && IsSamePath(path, filePath);
        }

        /// <summary>
        /// Resolves both paths to full form, trims trailing separators and compares
        /// case-insensitively; for example "C:\Docs\" and "c:\docs" are equal. If GetFullPath
        /// throws, as for a path with invalid characters, the raw strings are compared instead.
        /// </summary>
        private static bool IsSamePath(string first, string second)
        {
            try
            {
                first = Path.GetFullPath(first);
                second = Path.GetFullPath(second);
            }
            catch (Exception)
            {
            }

            return string.Equals(first.TrimEnd(Path.DirectorySeparatorChar), second.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        private void RememberOpenedFile(DocumentTabViewModel document)
        {
            string opened;
            // Tabs opened without an _openingFiles entry, such as the second compare file or a
            // stream opened through CreateOpenDocumentContext, add nothing here.
            if (!_openingFiles.TryGetValue(document, out opened))
                return;

            _openingFiles.Remove(document);
            RecentFiles.Add(opened);
        }

        /// <summary>
        /// Needs a host and a loaded first document. Any previous comparison is ended first, so
        /// only this pair is compared.
        /// </summary>
        private void BeginCompare(DocumentTabViewModel first, string secondPath)
        {
            if (first == null || !first.HasDocument || _tabHost == null)
                return;

            CompareManager.ExitFromCompareMode();
            CompareManager.Settings.IsEnabled = true;
            // The first side starts from page one so both sides line up at the start.
            first.GoToFirstPage();
            CompareManager.AddToCompare(first.CreateComparableRender());

            // The second file opens in a neighbour pane with no password and newSource false. When
            // it loads, OnDocumentLoaded hands it to CompareManager if the manager reports it is
            // waiting for a document. Its path is added to recent files here because it has no
            // _openingFiles entry.
            var document = AddTab(_tabHost.GetOrCreateNeighbourPane());
            document.Open(secondPath, false, null);
            RecentFiles.Add(secondPath);

            RaiseCanExecuteCommands();
        }

        private bool CanPrint()
        {
            return ActiveDocument?.CanPrint() == true;
        }

        private void Print()
        {
            ActiveDocument.Print();
        }

        private void CloseFile()
        {
            // With several tabs the active tab is removed; the last tab is never removed, and its
            // document is closed instead.
            if (_tabHost != null && _tabHost.TabsCount > 1)
            {
                _tabHost.CloseActiveTab();
                return;
            }

            ActiveDocument.Close();
        }

        private void OnActiveDocumentChanged(object sender, EventArgs e)
        {
            var documentTitle = ActiveDocument?.Title;
            // Example: an empty tab title gives just the product name; otherwise
            // MainWindowTitleFormat receives the product name and the title as arguments 0 and 1.
            WindowTitle = string.IsNullOrEmpty(documentTitle)
                ? SpecialDirectoryProvider.ProductName
                : string.Format(Resources.MainWindowTitleFormat, SpecialDirectoryProvider.ProductName, documentTitle);

            RaiseCanExecuteCommands();
        }

        private bool EnsureLicense()
        {
            // The dialog may change the license, so License is refreshed before returning the
            // result.
            var result = LicenseDialogs.EnsureLicense(SettingsProvider);
            License.Refresh();
            return result;
        }

        private void OnLicensed(object sender, EventArgs e)
        {
            _openFileCommand?.RaiseCanExecuteChanged();
            _openFolderCommand?.RaiseCanExecuteChanged();
            RaiseCanExecuteCommands();

            // The queue is copied and emptied before replaying, because RunLaunchParameters
            // re-queues a set if the license is still missing, which would otherwise modify the
            // list being iterated.
            var pendingLaunches = _pendingLaunches.ToList();
            _pendingLaunches.Clear();
            foreach (var parameters in pendingLaunches)
                RunLaunchParameters(parameters);
        }

        /// <summary>
        /// Covers the commands whose availability depends on the active tab or compare state.
        /// </summary>
        private void RaiseCanExecuteCommands()
        {
            _compareWithCommand.RaiseCanExecuteChanged();
            _closeFileCommand.RaiseCanExecuteChanged();
            _saveFileCommand.RaiseCanExecuteChanged();
            _saveFileAsCommand.RaiseCanExecuteChanged();
            _printCommand.RaiseCanExecuteChanged();
            _toggleFullscreenCommand.RaiseCanExecuteChanged();
        }

        private void Help()
        {
            DialogService.ShowHelp();
        }

        private void ShowLicensePage()
        {
            // An existing license-page tab is reused. Otherwise the page is shown in the active
            // tab, or in a new tab when the active one is occupied and a host exists.
            if (ActivateLicensePage())
                return;

            var document = ActiveDocument;
            if (document.IsOccupied && _tabHost != null)
                document = AddTab(_tabHost.GetActiveDocumentPane());

            document.ShowLicensePage();
        }

        private bool ActivateLicensePage()
        {
            // Without a host this yields null, so it returns false.
            var document = _tabHost?.Documents
                .FirstOrDefault(d => d.ShowStartPage && d.StartPage.ShowLicensePage);
            if (document == null)
                return false;

            _tabHost.Activate(document);
            ActiveDocument = document;
            return true;
        }

        private void ShowAboutDialog()
        {
            DialogService.ShowAboutDialog();
        }

        private void CheckForUpdates()
        {
            // Runs on a long-running background task so the check does not block the UI thread;
            // the true argument distinguishes this manual check from the start-up and settings
            // checks, which pass false.
            System.Threading.Tasks.Task.Factory.StartNew(() => PilotPdfUpdatePanelViewModel.CheckClientIsUpToDate(true), System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }

        public DocumentContext GetCurrentDocumentContext()
        {
            return ActiveDocument.GetCurrentDocumentContext();
        }

        public DocumentContext GetCompiledDocumentContext()
        {
            return ActiveDocument.GetCompiledDocumentContext();
        }

        public void Clear()
        {
            ActiveDocument.Reset(false);
        }

        internal void OpenFile()
        {
            var message = Resources.OpenExistingDocument;
            string filePath;
            // Only this dialog lists attached-signature containers; compare and composer dialogs
            // use the filter without them.
            var result = DialogService.ShowOpenFileDialog(message, GetOpenFileFilter(true), out filePath);
            if (result == true)
                OpenFile(filePath);
        }

        /// <summary>
        /// Builds a Win32 file-dialog filter of description|pattern pairs joined by "|". With
        /// withAttachedSignatures false the first entry is
        /// "(*.pdf;*.png;*.tif;*.bmp;*.jpg;*.xps;*.oxps)". With true, both signature extensions are
        /// inserted after *.jpg and an extra signatures entry follows the PDF entry.
        /// </summary>
        private static string GetOpenFileFilter(bool withAttachedSignatures = false)
        {
            string suffixFilter = withAttachedSignatures
                ? ";*" + AttachedSignature.AttachedSignatureExtension1 + ";*" + AttachedSignature.AttachedSignatureExtension2
                : string.Empty;
            string combinedFilter = string.Empty;
            combinedFilter += Resources.OpenDocumentSupportedTypes + " (*.pdf;*.png;*.tif;*.bmp;*.jpg" + suffixFilter + ";*.xps;*.oxps)|*.pdf;*.png;*.tif;*.bmp;*.jpg" + suffixFilter + ";*.xps;*.oxps";
            combinedFilter += "|" + Resources.OpenDocumentPDFDocuments + " (*.pdf)|*.pdf";
            if (withAttachedSignatures)
                combinedFilter += "|" + Resources.OpenDocumentAttachedSignatures + " (*" + AttachedSignature.AttachedSignatureExtension1 + ";*" + AttachedSignature.AttachedSignatureExtension2 + ")|*" + AttachedSignature.AttachedSignatureExtension1 + ";*" + AttachedSignature.AttachedSignatureExtension2;
            combinedFilter += "|" + Resources.OpenDocumentXPSDocuments + " (*.xps;*.oxps)|*.xps;*.oxps";
            combinedFilter += "|" + Resources.OpenDocumentGraphicFiles + " (*.png;*.tif;*.bmp;*.jpg)|*.png;*.tif;*.bmp;*.jpg";
            return combinedFilter;
        }

        internal void OpenFolder()
        {
            string folderPath;
            var result = DialogService.ShowOpenDirectoryDialog(Resources.OpenFolder, out folderPath);
            if (result != true)
                return;

            OpenFolder(folderPath);
        }

        /// <summary>
        /// Order matters: the license is checked silently, an already-shown folder is focused, and
        /// a missing folder is removed from recent files before the error is shown.
        /// </summary>
        internal void OpenFolder(string folderPath)
        {
            if (!License.IsLicensed)
                return;

            if (TryShowOpened(folderPath))
                return;

            if (!Directory.Exists(folderPath))
            {
                RecentFiles.Remove(folderPath);
                DialogService.ShowError(Resources.OpenFolderNotFound);
                return;
            }

            var document = ActiveDocument;
            if (document.IsOccupied && _tabHost != null)
                document = AddTab(_tabHost.GetActiveDocumentPane());
            else if (document.CheckToSaveChanges() == false)
                return;

            // Recorded before the open starts so IsShowing and IsOpening see the folder while it
            // loads.
            _openingFiles[document] = folderPath;
            document.OpenFolder(folderPath);
        }

        internal void OpenFile(string filePath)
        {
            if (!License.IsLicensed)
                return;

            if (TryShowOpened(filePath))
                return;

            // A directory path, for example from the command line or the recent list, is handed to
            // OpenFolder.
            if (Directory.Exists(filePath))
            {
                OpenFolder(filePath);
                return;
            }

            // The extension check runs before the existence check, so a missing file with an
            // unsupported extension reports "not supported" and stays in the recent list.
            if (!FileExtensionHelper.IsXpsOrPdfAlike(filePath)
                && !FileExtensionHelper.IsGraphicFile(filePath)
                && !FileExtensionHelper.IsOxpsAlike(filePath)
                && !FileExtensionHelper.IsSignatureContainerAlike(filePath))
            {
                DialogService.ShowError(Resources.FileIsNotSupported);
                return;
            }

            if (!File.Exists(filePath))
            {
                RecentFiles.Remove(filePath);
                DialogService.ShowError(Resources.FileIsNotFound);
                return;
            }

            // openedPath keeps the user's path for recent files and tab matching, while filePath
            // may be replaced by converted copies below.
            var openedPath = filePath;
            // Becomes true once any step below produces a new file; it is passed to Open along
            // with the final path.
            var newSource = false;
            AttachedSignature signature = null;
            if (FileExtensionHelper.IsSignatureContainerAlike(filePath))
            {
                // Rejects containers that fail to load and those whose content is not a supported
                // document.
                if (!AttachedSignature.TryLoad(filePath, ref signature) || !signature.IsSupportedDocument)
                {
                    DialogService.ShowError(Resources.FileIsNotSupported);
                    return;
                }

                // The later steps test the extracted file, so a container holding an image is then
                // converted to PDF by the next block.
                filePath = signature.SaveContent(filePath);
                newSource = true;
            }

            if (FileExtensionHelper.IsGraphicFile(filePath))
            {
                // The image becomes a new PDF under a GUID name in the application temp folder, so
                // repeated opens never collide.
                var tempFilePath = Path.Combine(SpecialDirectoryProvider.GetTempPath(), Guid.NewGuid() + ".pdf");
                new PdfAConstructor().CreatePdfFromImage(tempFilePath, filePath);
                filePath = tempFilePath;
                newSource = true;
            }

            if (FileExtensionHelper.IsOxpsAlike(filePath))
            {
                try
                {
                    filePath = XpsConverter.ConvertOXpsToXps(filePath);
                    newSource = true;
                }
                catch (OxpsConvertationException ex)
                {
                    // A failed OXPS conversion shows the exception's message and stops without
                    // picking a tab.
                    DialogService.ShowError(ex.Message);
                    return;
                }
            }

            string password;
            // A cancelled password prompt stops the open before any tab is touched.
            if (!TryUnlock(filePath, out password))
                return;

            var document = ActiveDocument;
            if (document.IsOccupied && _tabHost != null)
                document = AddTab(_tabHost.GetActiveDocumentPane());
            else if (document.CheckToSaveChanges() == false)
                return;

            // Keyed by tab, so opening a second file into the same tab replaces the earlier entry.
            _openingFiles[document] = openedPath;
            if (signature != null)
            {
                // Signature containers open the extracted content but carry a source built from
                // the container path and the loaded signature.
                document.Open(filePath, newSource, password, new AttachedSignatureDocumentSource(openedPath, signature));
                return;
            }

            document.Open(filePath, newSource, password);
        }

        /// <summary>
        /// Returns true with a null password for non-PDF files and unprotected PDFs. Otherwise it
        /// keeps prompting: cancelling returns false, a wrong entry re-prompts with wrongPassword
        /// set, and a correct one returns true with that password.
        /// </summary>
        private bool TryUnlock(string filePath, out string password)
        {
            password = null;
            if (!FileExtensionHelper.IsPdfAlike(filePath) || !PdfPassword.IsRequired(filePath, null))
                return true;

            var fileName = Path.GetFileName(filePath);
            var wrongPassword = false;
            while (true)
            {
                var result = DialogService.ShowPasswordDialog(fileName, wrongPassword, out password);
                if (result != true)
                    return false;

                if (!PdfPassword.IsRequired(filePath, password))
                    return true;

                wrongPassword = true;
            }
        }

        private bool HasDocument()
        {
            return ActiveDocument?.HasDocument == true;
        }

        private bool IsFileOpened()
        {
            return ActiveDocument?.IsFileOpened == true;
        }

        private bool CanSaveFile()
        {
            return ActiveDocument?.CanSaveFile == true;
        }

        private void ToggleFullscreen()
        {
            OnToggleFullscreenMode?.Invoke(this, EventArgs.Empty);
        }

        private bool CanToggleFullscreen()
        {
            // Fullscreen is blocked during comparison or while comparison waits for its second
            // document.
            return (ActiveDocument?.HasDocument == true) && !IsComparing();
        }

        private bool IsComparing()
        {
            // The active tab, any hosted tab, or a manager still waiting for a document each
            // counts as comparing.
            return ActiveDocument?.InCompare == true
                   || _tabHost?.Documents.Any(x => x.InCompare) == true
                   || CompareManager.WaitingForDocument();
        }

        private void ShowOptionsDialog()
        {
            var result = DialogService.ShowGeneralSettingsDialog();
            // An update check follows only when the settings dialog returns true.
            if (result == true)
                CheckClientIsUpToDate(this, EventArgs.Empty);
        }

        public void Shutdown()
        {
            // With a host, every tab must agree to close; without one, only the active tab's save
            // prompt can cancel shutdown.
            if (_tabHost != null)
            {
                if (!_tabHost.CanCloseAllTabs())
                    return;
            }
            else if (ActiveDocument.CheckToSaveChanges() == false)
            {
                return;
            }

            // Settings are saved only after every close prompt has passed, so a cancelled shutdown
            // saves nothing.
            SettingsProvider.SaveSettings();
            if (_tabHost != null)
                _tabHost.Dispose();
            else
                ActiveDocument.ReleaseCurrentDocumentContext();
            System.Windows.Application.Current.Shutdown();
        }

        public void CheckClientIsUpToDateOnStart(object sender, EventArgs e)
        {
            // Start-up check runs only when the user setting enables it, on a background task.
            if (SettingsProvider.Settings.CheckUpdateonStartUp)
                System.Threading.Tasks.Task.Factory.StartNew(() => PilotPdfUpdatePanelViewModel.CheckClientIsUpToDate(false), System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }

        public void CheckClientIsUpToDate(object sender, EventArgs e)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() => PilotPdfUpdatePanelViewModel.CheckClientIsUpToDate(false), System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }

        public void BeginShutdown()
        {
            Shutdown();
        }

        public string GetCurrentOpenedFile()
        {
            return ActiveDocument.GetCurrentOpenedFile();
        }

        public void SetCurrentOpenedFile(string filePath)
        {
            ActiveDocument.SetCurrentOpenedFile(filePath);
        }

        /// <summary>
        /// Opens a stream in the active tab directly, skipping the OpenFile steps: no license
        /// check, no _openingFiles entry and no recent-files update.
        /// </summary>
        public void CreateOpenDocumentContext(System.IO.Stream originalStream, IFileSaver fileSaver, string filePath, ViewState viewState = null)
        {
            ActiveDocument.OpenStream(originalStream, fileSaver, filePath, viewState);
        }

        public ViewState CaptureViewState()
        {
            // Returns null if any link in the chain is missing, for example when no document is
            // loaded.
            return ActiveDocument?.XpsPreviewModel?.XpsRenderViewModel?.DocumentViewer?.CaptureViewState();
        }
    }
}
