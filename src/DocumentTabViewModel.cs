/*
 * Manages one document tab, which holds either a single opened file, a whole folder loaded as one
 * paged document, or a composer, and exposes the derived flags, title and icon the UI binds to.
 * Open and OpenFolder call Reset to dispose the previous document and build a fresh preview model,
 * then load on a worker task, wait for the viewer control, create a DocumentContext and hand it to
 * ShowDocument. ShowDocument wires factories that all share one file saver into the preview. In
 * folder mode the shown page is watched so navigation and bookmarks follow it. In compare mode the
 * render is wrapped in a ComparableRender and the context menu gets a sensitivity submenu.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Welletec.Pilot.Common;
using Welletec.Pilot.DocumentComparer;
using Welletec.Pilot.DocumentComparer.Compare;
using Welletec.Pilot.DocumentComparer.OverlayEngine;
using Welletec.Pilot.DocumentComparer.UI;
using Welletec.Pilot.PilotPDF.Annotations;
using Welletec.Pilot.PilotPDF.GraphicLayer;
using Welletec.Pilot.PilotPDF.Merger;
using Welletec.Pilot.PilotPDF.Properties;
using Welletec.Pilot.PilotPDF.Signature;
using Welletec.Pilot.PilotPDF.Tabs.FolderNavigation;
using Welletec.Pilot.PilotPDF.Tabs.StartPage;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.Theme;
using Welletec.Pilot.VisualElements.Controls;
using Welletec.Pilot.XpsRender;
using Welletec.Pilot.XpsRender.Folder;
using Welletec.Pilot.XpsRender.Signatures;
using Welletec.Pilot.XpsRender.Sdk;
using Welletec.Pilot.XpsRender.Viewer;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using Welletec.Pilot.VisualElements.Tools;
using Welletec.Pilot.XpsRender.Adorners;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.Compare;
using Welletec.Pilot.XpsRender.External;
using Welletec.Pilot.XpsRender.Printer;
using Welletec.Pilot.XpsRender.Tools;
using DocumentContext = Welletec.Pilot.XpsRender.Tools.DocumentContext;
using FileExtensionHelper = Welletec.Pilot.Common.FileExtensionHelper;

namespace Welletec.Pilot.PilotPDF
{
    public partial class DocumentTabViewModel : PropertyChangedBase, ISavableContentHost, IRenderHostApp
    {
        private readonly MainViewModel _shell;
        private XpsPreviewModel _xpsPreviewModel;
        /// <summary>
        /// Null means the tab has no document, and HasDocument is derived from it.
        /// ReleaseCurrentDocumentContext disposes and clears it on every Reset and on Release.
        /// </summary>
        private DocumentContext _currentDocumentContext;
        /// <summary>
        /// Empty after Reset and null after Close; Title and SetCurrentOpenedFile treat both as
        /// having no file.
        /// </summary>
        private string _currentOpenedFilePath;
        /// <summary>
        /// Replaced on every open and shared by all factories built in ShowDocument, so
        /// annotations, rotations, layers and labels are recorded in the same saver that
        /// _fileSaverManager saves.
        /// </summary>
        private IFileSaver _fileSaver;
        private IFileSaverManager _fileSaverManager;
        private ViewerAnnotationFactory _annotationFactory;
        private ViewerGraphicLayerFactory _viewerGraphicLayerFactory;
        private ViewerBarcodeLabelsFactory _viewerBarcodeLabelsFactory;
        private ComposerViewModel _composer;
        /// <summary>
        /// Non-null only while a folder is shown; it tracks which source part holds the page
        /// currently in view.
        /// </summary>
        private CurrentFolderDocument _folderDocument;
        private FolderNavigationViewModel _folderNavigation;
        private bool _isOpening;
        /// <summary>
        /// Holds the render view model whose ViewPageChanged is subscribed, and is non-null only
        /// while watching, so WatchShownPage subscribes at most once per folder.
        /// </summary>
        private XpsRenderViewModel _pageWatcher;

        public DocumentTabViewModel(MainViewModel shell)
        {
            _shell = shell;
            // A save manager exists before anything is opened, so CheckToSaveChanges has an object
            // to call on an empty tab.
            _fileSaverManager = new FileSaveManager(new FileSaver(null), this, DialogService);
            StartPage = new StartPageViewModel(shell);
            // Unsubscribed in Release.
            _shell.License.PropertyChanged += OnLicensePropertyChanged;
            // Builds the first preview model and hides its blocking progress, since nothing is
            // loading yet.
            Reset(false);
        }

        public StartPageViewModel StartPage { get; }
        public IComparableRender ComparableRender { get; private set; }
        public bool InCompare { get; private set; }

        public event EventHandler DocumentChanged;

        public XpsPreviewModel XpsPreviewModel
        {
            get => _xpsPreviewModel;
            private set
            {
                _xpsPreviewModel = value;
                NotifyOfPropertyChange(()=>XpsPreviewModel);
            }
        }

        public string Title
        {
            // The checks run in priority order. For example, a file a.xps opened while unlicensed
            // shows "a.xps", because the file check comes before the license check.
            get
            {
                if (InComposer)
                    return Resources.ComposeDocuments;
                if (!string.IsNullOrEmpty(_currentOpenedFilePath))
                    return Path.GetFileName(_currentOpenedFilePath);
                if (!_shell.License.IsLicensed || StartPage.IsLicensePage)
                    return Resources.LicenseCaption;
                return string.Empty;
            }
        }

        public ComposerViewModel Composer
        {
            get => _composer;
            private set
            {
                // Setting a composer leaves the license page, and every flag derived from
                // InComposer is raised along with DocumentChanged so the host refreshes the tab.
                _composer = value;
                if (_composer != null)
                {
                    StartPage.IsLicensePage = false;
                }
                NotifyOfPropertyChange(()=>Composer);
                NotifyOfPropertyChange(()=>InComposer);
                NotifyOfPropertyChange(()=>Title);
                NotifyOfPropertyChange(()=>IsOccupied);
                NotifyOfPropertyChange(()=>ShowStartPage);
                DocumentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool InComposer => _composer != null;
         
        public FolderNavigationViewModel FolderNavigation
        {
            get => _folderNavigation;
            private set
            {
                // The old panel's events are unhooked before it is replaced, so a discarded panel
                // can no longer move the viewer or open files.
                if (_folderNavigation != null)
                {
                    _folderNavigation.PageRequested -= OnPageRequested;
                    _folderNavigation.OpenRequested -= OnOpenRequested;
                }
                _folderNavigation = value;
                if (_folderNavigation != null)
                {
                    _folderNavigation.PageRequested += OnPageRequested;
                    _folderNavigation.OpenRequested += OnOpenRequested;
                }
                NotifyOfPropertyChange(()=>FolderNavigation);
                NotifyOfPropertyChange(()=>InFolder);
            }
        }

        public bool InFolder => _folderNavigation != null;

        /// <summary>
        /// ShowPreview stays true while loading, so the preview with its blocking progress is
        /// visible before the document exists.
        /// </summary>
        public bool ShowStartPage => !IsOccupied && !IsOpening;
        public bool ShowPreview => HasDocument || IsOpening;

        /// <summary>
        /// IsOccupied, ShowStartPage and ShowPreview depend on this flag. This setter is also called from worker
        /// threads in Open and OpenFolder.
        /// </summary>
        private bool IsOpening
        {
            get => _isOpening;
            set
            {
                _isOpening = value;
                NotifyOfPropertyChange(()=>IsOccupied);
                NotifyOfPropertyChange(()=>ShowPreview);
                NotifyOfPropertyChange(()=>ShowStartPage);
            }
        }

        public bool IsOccupied => HasDocument || InComposer;

        public void ShowComposer(string fileFilter)
        {
            // Keeps an existing composer and its state instead of replacing it.
            if (InComposer)
                return;
            Composer = new ComposerViewModel(DialogService, fileFilter);
        }

        public bool HasDocument => _currentDocumentContext != null;
        public bool IsFileOpened => HasDocument && !InFolder && !InComposer;

        /// <summary>
        /// Only single files of an XPS-like type can be saved; folders and the composer never can.
        /// </summary>
        public bool CanSaveFile => IsFileOpened && FileExtensionHelper.IsXpsAlike(_currentOpenedFilePath);

        public ImageSource Icon
        {
            // Uses the same priority as Title, so an empty tab has no icon.
            get
            {
                if (InComposer)
                    return Icons.Instance.XpsMergerIcon;
                if (InFolder)
                    return Icons.Instance.OpenFolderIcon;
                if (!HasDocument)
                    return null;
                return Icons.Instance.AttachDocumentIcon;
            }
        }

        public bool IsConvertedFile { get; set; }

        public XpsRenderType AppType => XpsRenderType.MinimalViewer;

        public ICommand ToggleNavigationCommand { get; private set; }

        public string ToggleHintText { get; private set; }
        public IContextThreadDispatcher GetDispatcher() => DialogService.UiThreadDispatcher;

        private IDialogService DialogService => _shell.DialogService;

        public void Open(string filePath, bool isConvertedFile, string password = null)
        {
            Open(filePath, isConvertedFile, password, null);
        }

        internal void Open(string filePath, bool isConvertedFile, string password, ISignedDocumentSource signedDocument)
        {
            // Reset runs first because it disposes the previous context and creates the new
            // XpsPreviewModel. The saver below is created after it, so it binds to the new
            // preview's AnnotationHandler rather than the discarded one.
            IsConvertedFile = isConvertedFile;
            Reset();
            IsOpening = true;
            _fileSaver = new FileSaver(XpsPreviewModel.AnnotationHandler);
            _fileSaverManager = new FileSaveManager(_fileSaver, this, DialogService);

            var taskFactory = new TaskFactory();
            // Loading runs on a thread-pool task. Only a faulted task reaches OnOpenFailed, and
            // the timeout path ends the opening state inside WaitForDocumentViewer.
            taskFactory.StartNew(() =>
                {
                    // The viewer control may not exist yet right after Reset. On timeout, the
                    // opening state has already been ended and no context is created.
                    if (!WaitForDocumentViewer())
                        return;

                    XpsPreviewModel.IsReadOnly = false;
                    CreateDocumentContext(filePath, password);
                    // A caller-supplied signed source replaces the default FileDocumentSource over
                    // the file.
                    if (signedDocument != null)
                        ShowDocument(filePath, signedDocument);
                    else
                        ShowDocument(filePath);
                }).ContinueWith(OnOpenFailed, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// A load that throws, for example on a file that cannot be read, ends the opening state and
        /// shows the error, as a folder without documents does.
        /// </summary>
        private void OnOpenFailed(Task load)
        {
            // Task.Exception is an AggregateException, so the message shown is that of the first
            // exception the load threw.
            EndOpeningWithError(load.Exception.InnerException.Message);
        }

        private void EndOpeningWithError(string message)
        {
            // The flag is cleared on the calling thread, which may be the worker. The progress and
            // the dialog are queued with BeginInvoke, so the worker does not wait for the user to
            // close the error.
            IsOpening = false;
            DialogService.UiThreadDispatcher.BeginInvoke(new Action(() =>
            {
                XpsPreviewModel.XpsRenderViewModel.HideBlockingProgress();
                DialogService.ShowError(message);
            }));
        }

        public void OpenFolder(string folderPath)
        {
            // Follows the same setup as Open, but the folder is enumerated and loaded before
            // waiting for the viewer. A folder that yields no pages therefore ends with an error
            // without touching the viewer.
            IsConvertedFile = false;
            Reset();
            IsOpening = true;
            _fileSaver = new FileSaver(XpsPreviewModel.AnnotationHandler);
            _fileSaverManager = new FileSaveManager(_fileSaver, this, DialogService);

            var taskFactory = new TaskFactory();
            taskFactory.StartNew(() =>
            {
                var paths = FolderDocumentLoader.EnumerateDocuments(folderPath);
                // AskToKeepLoading is passed as the callback that the loader calls with a page
                // count; no cancellation token is supplied.
                var document = FolderDocumentLoader.Load(folderPath, paths, CancellationToken.None, null, AskToKeepLoading);
                if (document.PageCount == 0)
                {
                    EndOpeningWithError(Resources.OpenFolderNoDocuments);
                    return;
                }

                if (!WaitForDocumentViewer())
                    return;

                // Folder content is shown read-only.
                XpsPreviewModel.IsReadOnly = true;
                // The viewer gets an empty XPS built from the loaded document's page sizes, paired
                // with a strategy over the loaded folder document.
                _currentDocumentContext = new DocumentContext(XpsRender.BarcodeLabels.XpsWriter.GetEmptyXps(document.PageSizes.ToList()), new FolderDocumentStrategy(document));
                _folderDocument = new CurrentFolderDocument(document);
                // The setter hooks page and open requests from the navigation panel.
                FolderNavigation = new FolderNavigationViewModel(document);

                ShowDocument(folderPath, _folderDocument);

                // Page watching is queued to the UI thread, so it starts after the show has been
                // posted there.
                DialogService.UiThreadDispatcher.BeginInvoke(new Action(WatchShownPage));
            }).ContinueWith(OnOpenFailed, TaskContinuationOptions.OnlyOnFaulted);
        }

        private bool AskToKeepLoading(int pageCount)
        {
            var keepLoading = false;
            // The call comes from the worker, and Invoke blocks it until the user answers.
            // ShowQuestion yields a nullable result, so only an explicit true keeps loading; a
            // closed dialog (null) counts as stop. For a pageCount of 500, the number 500 is
            // formatted into the message.
            DialogService.UiThreadDispatcher.Invoke(new Action(() =>
            {
                keepLoading = DialogService.ShowQuestion(Resources.OpenFolderKeepLoadingTitle,
                                  string.Format(Resources.OpenFolderKeepLoadingMessage, pageCount),
                                  Resources.OpenFolderKeepLoading,
                                  Resources.OpenFolderStopLoading) == true;
            }));
            return keepLoading;
        }

        private bool WaitForDocumentViewer()
        {
            // Polls at most 100 times with a 20 ms sleep, so it waits about 100 × 20 = 2000 ms
            // before giving up.
            const ushort maxWaitIterations = 100;
            const ushort sleepTime = 20;

            for (int i = 0; i < maxWaitIterations; i++)
            {
                if (XpsPreviewModel.XpsRenderViewModel.DocumentViewer != null)
                    return true;
                Thread.Sleep(sleepTime);
            }
            // On timeout the opening state ends and the progress is hidden on the UI thread;
            // callers return without showing anything.
            IsOpening = false;
            DialogService.UiThreadDispatcher.BeginInvoke(new Action(() => XpsPreviewModel.XpsRenderViewModel.HideBlockingProgress()));
            return false;
        }

        public void OpenStream(Stream originalStream, IFileSaver fileSaver, string filePath, ViewState viewState = null)
        {
            // Opens synchronously from a caller's stream and saver without calling Reset, so it
            // reuses the current preview model. The view state is preset before ShowDocument
            // renders the document.
            XpsPreviewModel.XpsRenderViewModel.PresetViewState(viewState);

            _fileSaver = fileSaver;
            _fileSaverManager = new FileSaveManager(_fileSaver, this, DialogService);
            _currentDocumentContext = new DocumentContext(originalStream, CreateStrategy(filePath));
            XpsPreviewModel.IsReadOnly = false;
            ShowDocument(filePath);
        }

        private void ShowDocument(string filePath)
        {
            ShowDocument(filePath, new FileDocumentSource(filePath, _currentDocumentContext));
        }

        private void ShowDocument(string filePath, ISignedDocumentSource signedDocument)
        {
            // Each factory receives the same _fileSaver, and the signature factory also gets the
            // current context and the document source.
            XpsPreviewModel.SetRotationSaver(new RotatorSaver(_fileSaver, XpsPreviewModel.XpsRenderViewModel));
            _annotationFactory = new ViewerAnnotationFactory(_fileSaver, DialogService);
            _viewerGraphicLayerFactory = new ViewerGraphicLayerFactory(_fileSaver, DialogService.UiThreadDispatcher);

            _viewerBarcodeLabelsFactory = new ViewerBarcodeLabelsFactory(_fileSaver);
            XpsPreviewModel.SetFactories(new ViewerSignatureFactory(_currentDocumentContext, _fileSaver, signedDocument),
                                         _annotationFactory,
                                         _viewerBarcodeLabelsFactory,
                                         _viewerGraphicLayerFactory,
                                         Path.GetFileName(filePath));
            XpsPreviewModel.Show(_currentDocumentContext);

            // The file path is set before IsOpening is cleared, so the UI leaves the loading state
            // with the title and save flags already updated.
            SetCurrentOpenedFile(filePath);
            IsOpening = false;
        }

        private void CreateDocumentContext(string filePath, string password)
        {
            // The file stream is disposed when the using block ends; the context keeps the stream
            // returned by IoUtils.CreateMemoryStream.
            using (var stream = File.OpenRead(filePath))
            {
                var memoryStream = IoUtils.CreateMemoryStream(stream);
                _currentDocumentContext = new DocumentContext(memoryStream, CreateStrategy(filePath, password));
            }
        }

        private static IDocumentStrategy CreateStrategy(string filePath, string password = null)
        {
            // PDF-like names get the PDF strategy with the password, which may be null; every
            // other name is treated as XPS.
            if (FileExtensionHelper.IsPdfAlike(filePath))
                return new PdfDocumentStrategy(password);
            return new XpsDocumentStrategy();
        }

        public void Reset(bool isShowLoading = true)
        {
            // Stops watching before _folderDocument is cleared, so no page change reaches a folder
            // that is being dropped.
            StopWatchingShownPage();

            IsOpening = false;
            _folderDocument = null;
            FolderNavigation = null;
            _currentOpenedFilePath = string.Empty;
            // The old preview is cleared before the context it shows is disposed. A new preview
            // model with its own annotation and signature handlers then replaces it.
            XpsPreviewModel?.Clear(false);
            ReleaseCurrentDocumentContext();
            var handler = new AnnotationHandler(DialogService.UiThreadDispatcher, null) { IsActual = true };
            var providerService = new DummyExtensionService(true);
            var signatureHandler = new SignatureHandler(new DialogServiceBase(DialogService.UiThreadDispatcher));
            XpsPreviewModel = new XpsPreviewModel(handler, signatureHandler,
                                    new UsualPrintDialogFactory(),
                                    new ViewerAnnotationProxy(_shell.SettingsProvider, DialogService),
                                    this, _shell.CompareManager,
                                    new ViewerAccessChecker(),
                                                  new DefaultHandlerReciever(),
                                                  ClientFeatures.SdkRenderCommandsExtension,
                                                  new DefaultLongProcessDialogManager(),
                                                  new EmptySdkRenderCommandsExtender(), null, providerService, new DummyClientCommandProvider(), false);
                                                 

            XpsPreviewModel.AddUpdateMask(EUpdateFlag.Page);
            XpsPreviewModel.XpsRenderViewModel.AnnotationViewModel = XpsPreviewModel.AnnotationViewModel;
            // Open and OpenFolder call Reset with the default true, so the blocking progress stays
            // visible while they load.
            if (!isShowLoading)
                XpsPreviewModel.XpsRenderViewModel.HideBlockingProgress();

            // The preview is new on every Reset, so the full-screen button and the render events
            // must be added again each time.
            var fullscreenButton = new ToolbarItem(_shell.FullScreenCommand) { AutomationId = "FullScreenCommand" };
            XpsPreviewModel.XpsRenderViewModel.ToolbarManager.AddToolbarButton(fullscreenButton, true, false);
            XpsPreviewModel.XpsRenderViewModel.OnDocumentLoaded += OnDocumentLoaded;
            XpsPreviewModel.XpsRenderViewModel.OnDocumentShown += OnDocumentShown;
            XpsPreviewModel.XpsRenderViewModel.OnMenuCreated += OnMenuCreated;
            NotifyOfPropertyChange(()=>Title);
            NotifyOfPropertyChange(()=>IsFileOpened);
            NotifyOfPropertyChange(()=>CanSaveFile);
        }

        public void Close()
        {
            // A false result stops the close. Both true and null reset the tab; null also resets
            // the saver. For example, true resets the tab, null resets the tab and the saver, and
            // false leaves everything as it was.
            bool? stopFlag = _fileSaverManager.CheckToSaveChanges();
            if (stopFlag != false)
            {
                Reset(false);
                SetCurrentOpenedFile(null);
            }
            if (!stopFlag.HasValue)
                _fileSaver.Reset();
        }

        public bool? CheckToSaveChanges() => _fileSaverManager.CheckToSaveChanges();

        public void Save() => _fileSaverManager.SaveFile();

        public bool? SaveAs() => _fileSaverManager.SaveFileAs();

        public bool CanPrint() => XpsPreviewModel.PrintCommand.CanExecute();

        public void Print() => XpsPreviewModel.PrintCommand.Execute();

        public IFileSaver GetFileSaver() => _fileSaver;

        public DocumentContext GetCurrentDocumentContext() => _currentDocumentContext;

        public DocumentContext GetCompiledDocumentContext()
        {
            // Passes the current context to the saver's Process with false, then returns that same
            // context object.
            _fileSaver.Process(_currentDocumentContext, false);
            
            return _currentDocumentContext;
        }

        public string GetCurrentOpenedFile() => _currentOpenedFilePath;

        public void SetCurrentOpenedFile(string filePath)
        {
            _currentOpenedFilePath = filePath;
            // A non-empty path leaves the license page; null or empty keeps whatever page was
            // shown.
            if (!string.IsNullOrEmpty(filePath))
                StartPage.IsLicensePage = false;
            NotifyOfPropertyChange(() => Title);
            NotifyOfPropertyChange(() => IsFileOpened);
            NotifyOfPropertyChange(() => CanSaveFile);
            NotifyOfPropertyChange(() => IsOccupied);
            NotifyOfPropertyChange(() => ShowStartPage);
            NotifyOfPropertyChange(() => ShowPreview);
            DocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ShowLicensePage()
        {
            StartPage.IsLicensePage = true;
            NotifyOfPropertyChange(()=>Title);
            DocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnLicensePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof here yields "IsLicensed", so changes to any other license property are
            // ignored.
            if (e.PropertyName != nameof(_shell.License.IsLicensed))
                return;

            NotifyOfPropertyChange(()=>Title);
            DocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        void ISavableContentHost.SetCurrentDocumentTitle(string filePath) => SetCurrentOpenedFile(filePath);

        /// <summary>
        /// Final teardown: it detaches from the shell and the license, disposes the composer and
        /// the context, and clears the preview with true, where Reset passes false.
        /// </summary>
        public void Release()
        {
            StopWatchingShownPage();
            Composer?.Dispose();
            Composer = null;
            StartPage.Detach();
            _shell.License.PropertyChanged -= OnLicensePropertyChanged;
            _shell.OnDocumentClosed(this);
            XpsPreviewModel?.Clear(true);
            ReleaseCurrentDocumentContext();
        }

        public IComparableRender CreateComparableRender()
        {
            // Disposes any earlier adapter, so calling this twice does not leave two drawers on
            // the adorner layers.
            ComparableRender?.Dispose();

            var renderModel = XpsPreviewModel.XpsRenderViewModel;
            var mainAdornerLayer = renderModel.GetAdornerLayer(AdornerLayerType.Overlay);
            // Differences are drawn on the overlay, animation and selection layers, and the cross
            // drawer uses the overlay layer.
            var diffDrawer = new DifferenceDrawer(mainAdornerLayer,
                                                   renderModel.GetAdornerLayer(AdornerLayerType.Animation),
                                                   renderModel.GetAdornerLayer(AdornerLayerType.Selection));
            ComparableRender = new ComparableRenderAdapter(renderModel, diffDrawer,
                                                           new CompareCrossDrawer(mainAdornerLayer),
                                                           DialogService.UiThreadDispatcher);
            InCompare = true;
            return ComparableRender;
        }

        public void LeaveCompare()
        {
            // A no-op outside compare mode, so it can be called repeatedly.
            if (!InCompare) 
                return;

            InCompare = false;
            ComparableRender?.Dispose();
            ComparableRender = null;
        }

        private void OnDocumentLoaded(object sender, EventArgs e)
        {
            _shell.OnDocumentLoaded(this);
        }

        private void OnMenuCreated(object sender, MenuOpenedEventArgs e)
        {
            var builder = e.ContextMenuBuilder;
            // The submenu appears only in compare mode with an overlay setting that is explicitly
            // true; a null Settings value counts as false.
            if (builder == null || !InCompare || _shell.CompareManager.Settings?.IsOverlay != true)
                return;

            builder.AddSeparator();
            var submenu = builder.AddItem("DiffSettingsItem")
                                 .WithHeader(Resources.DiffSensitivity)
                                 .CreateSubMenu();

            // The current sensitivity is read once, and the item that matches it is shown checked.
            var sensitivity = DiffOptionsProvider.GetSensitivity();
            AddSensitivityItem(submenu, "DiffSettingsLow", Resources.DiffSensitivityLow, DiffSensitivity.Low, sensitivity);
            AddSensitivityItem(submenu, "DiffSettingsMedium", Resources.DiffSensitivityMedium, DiffSensitivity.Medium, sensitivity);
            AddSensitivityItem(submenu, "DiffSettingsHigh", Resources.DiffSensitivityHigh, DiffSensitivity.High, sensitivity);
        }

        private void AddSensitivityItem(IContextMenuBuilder submenu, string name, string header, DiffSensitivity value, DiffSensitivity current)
        {
            submenu.AddCheckableItem(name)
                   .WithIsChecked(value == current)
                   .WithHeader(header)
                   .WithCommand(new DelegateCommand(()=>SetSensitivity(value)));
        }

        private void SetSensitivity(DiffSensitivity sensitivity)
        {
            // Only a real change restarts the comparison, so clicking the already checked item
            // does nothing.
            if (DiffOptionsProvider.GetSensitivity() == sensitivity)
                return;

            DiffOptionsProvider.SetSensitivity(sensitivity);
            _shell.CompareManager.RestartCompare();
        }

        private void OnDocumentShown(object sender, EventArgs e)
        {
            if (InCompare)
            {
                ComparableRender?.OnDocumentShown();
            }
        }
       
        private void WatchShownPage()
        {
            // Runs at most once per folder open. The immediate call aligns the folder document and
            // the navigation with the page shown at start.
            if (_folderDocument == null || _pageWatcher != null)
                return;

            _pageWatcher = XpsPreviewModel.XpsRenderViewModel;
            _pageWatcher.ViewPageChanged += OnViewPageChanged;
            OnViewPageChanged(_pageWatcher, EventArgs.Empty);
        }

        private void OnViewPageChanged(object sender, EventArgs e)
        {
            if (_folderDocument == null || _pageWatcher.DocumentViewer == null)
                return;

            // Viewer pages are 1-based and folder pages 0-based, so viewer page 1 becomes page 0.
            var page = _pageWatcher.DocumentViewer.ViewPageNumber - 1;
            var previousPart = _folderDocument.Part;
            _folderDocument.ShowPage(page);
            _folderNavigation?.FollowPage(page);
            // Parts are compared by reference, so bookmarks reload only when the shown page moves
            // into another source file, for example from the last page of the first file to the
            // first page of the second.
            if (!ReferenceEquals(previousPart, _folderDocument.Part))
                ShowBookmarksOfShownDocument();
        }

        /// <summary>
        /// The viewer's bookmarks follow the source document whose pages are shown.
        /// </summary>
        private void ShowBookmarksOfShownDocument()
        {
            // Passes null when no part is set.
            _pageWatcher.ShowBookmarks(_folderDocument.Part?.FilePath);
        }

        private void OnPageRequested(object sender, int page)
        {
            var viewer = XpsPreviewModel.XpsRenderViewModel.DocumentViewer;
            // The panel's 0-based page is converted to the viewer's 1-based numbering, and both
            // the scroll position and the page number are set.
            viewer.GoToPage(page + 1);
            viewer.ViewPageNumber = page + 1;
        }

        private void OnOpenRequested(object sender, string path)
        {
            // Opening a file from the folder panel is delegated to the shell.
            _shell.OpenFile(path);
        }

        private void StopWatchingShownPage()
        {
            if (_pageWatcher == null)
                return;
            _pageWatcher.ViewPageChanged -= OnViewPageChanged;
            // Clearing the field lets WatchShownPage subscribe again for the next folder.
            _pageWatcher = null;
        }

        public void GoToFirstPage()
        {
            // Needs an existing DocumentViewer.
            var viewer = XpsPreviewModel.XpsRenderViewModel.DocumentViewer;
            viewer.GoToPage(1);
            viewer.ViewPageNumber = 1;
        }

        public void ReleaseCurrentDocumentContext()
        {
            _currentDocumentContext?.Dispose();
            _currentDocumentContext = null;
        }

        /// <summary>
        /// Records a rotation in the shared saver and re-renders the given context in
        /// DocumentChanged mode.
        /// </summary>
        private class RotatorSaver : IRotationSaver
        {
            private readonly IFileSaver _fileSaver;
            private readonly IPreviewModel _renderViewModel;

            public RotatorSaver(IFileSaver fileSaver, IPreviewModel renderViewModel)
            {
                _fileSaver = fileSaver;
                _renderViewModel = renderViewModel;
            }

            public void SaveRotation(DocumentContext context)
            {
                _fileSaver.HasRotation = true;
                _renderViewModel.Show(context, RenderMode.DocumentChanged);
            }
        }
    }
}
