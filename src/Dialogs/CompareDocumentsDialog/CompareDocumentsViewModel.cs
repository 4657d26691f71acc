/*
 * Backs a dialog where the user picks two documents and a comparison mode. The constructor copies
 * the flags of the given ICompareMode into local fields, the commands change only these copies,
 * and ApplyCompareMode writes them back. The shared mode therefore stays unchanged unless
 * ApplyCompareMode is called. CanCompare is re-announced whenever either path changes, so bindings
 * to it follow both paths.
 */
using System.Windows.Input;
using Welletec.Pilot.VisualElements.Tools;
using Microsoft.Practices.Prism.Commands;
using Welletec.Pilot.Theme;
using Welletec.Pilot.XpsRender.Compare;

namespace Welletec.Pilot.PilotPDF.Dialogs.CompareDocumentsDialog
{
    class CompareDocumentsViewModel : PropertyChangedBase
    {
        private readonly IDialogService _dialogService;
        private readonly string _fileFilter;
        private readonly ICompareMode _compareMode;

        private string _firstDocumentPath;
        private string _secondDocumentPath;
        private bool _isText;
        private bool _isOverlay;
        private bool _isManual;
        private bool _isByPages;

        internal CompareDocumentsViewModel(IDialogService dialogService, string fileFilter, ICompareMode compareMode)
        {
            _dialogService = dialogService;
            _fileFilter = fileFilter;
            _compareMode = compareMode;
            _isText = compareMode.IsText;
            _isOverlay = compareMode.IsOverlay;
            _isManual = compareMode.IsManual;
            _isByPages = compareMode.IsByPages;

            // Browse returns null when the file dialog is cancelled, and ?? keeps the earlier
            // path, so cancelling never clears a chosen document.
            BrowseFirstCommand = new DelegateCommand(() => { FirstDocumentPath = Browse() ?? FirstDocumentPath; });
            BrowseSecondCommand = new DelegateCommand(() => { SecondDocumentPath = Browse() ?? SecondDocumentPath; });
            // Text, overlay and manual exclude each other: each of these commands calls SetMode
            // with only its own flag true, which clears the other two.
            TextModeCommand = new DelegateCommand(() => SetMode(text: true)) { Icon = Icons.Instance.TextModeIcon, Hint = XpsRender.Properties.Resources.TextMode };
            OverlayModeCommand = new DelegateCommand(() => SetMode(overlay: true)) { Icon = Icons.Instance.OverlayModeIcon, Hint = XpsRender.Properties.Resources.OverlayMode };
            ManualModeCommand = new DelegateCommand(() => SetMode(manual: true)) { Icon = Icons.Instance.ManualModeIcon, Hint = XpsRender.Properties.Resources.ManualMode };
            // By-pages is independent of the three modes and only toggles, so it combines with any
            // of them.
            ByPagesCommand = new DelegateCommand(() => { IsByPages = !IsByPages; }) { Icon = Icons.Instance.ByPagesModeIcon, Hint = XpsRender.Properties.Resources.CompareSelectedPages };
        }

        public ICommand BrowseFirstCommand { get; }
        public ICommand BrowseSecondCommand { get; }
        
        public DelegateCommand TextModeCommand { get; }
        public DelegateCommand OverlayModeCommand { get; }
        public DelegateCommand ManualModeCommand { get; }
        public DelegateCommand ByPagesCommand { get; }

        public string FirstDocumentPath
        {
            get => _firstDocumentPath;
            set
            {
                _firstDocumentPath = value;
                NotifyOfPropertyChange(nameof(FirstDocumentPath));
                // CanCompare has no setter, so its change is raised here and in
                // SecondDocumentPath's setter.
                NotifyOfPropertyChange(nameof(CanCompare));
            }
        }

        public string SecondDocumentPath
        {
            get => _secondDocumentPath;
            set
            {
                _secondDocumentPath = value;
                NotifyOfPropertyChange(nameof(SecondDocumentPath));
                NotifyOfPropertyChange(nameof(CanCompare));
            }
        }

        public bool IsText
        {
            get => _isText;
            private set
            {
                _isText = value;
                NotifyOfPropertyChange(nameof(IsText));
            }
        }

        public bool IsOverlay
        {
            get => _isOverlay;
            private set
            {
                _isOverlay = value;
                NotifyOfPropertyChange(nameof(IsOverlay));
            }
        }

        public bool IsManual
        {
            get => _isManual;
            private set
            {
                _isManual = value;
                NotifyOfPropertyChange(nameof(IsManual));
            }
        }

        public bool IsByPages
        {
            get => _isByPages;
            private set
            {
                _isByPages = value;
                NotifyOfPropertyChange(nameof(IsByPages));
            }
        }

        /// <summary>
        /// This is true only when both paths are non-empty. It checks neither existence nor
        /// difference, so the same path twice still allows comparing.
        /// </summary>
        public bool CanCompare => !string.IsNullOrEmpty(FirstDocumentPath) && !string.IsNullOrEmpty(SecondDocumentPath);

        /// <summary>
        /// All four flags are written together, including IsByPages, which SetMode never touches.
        /// </summary>
        public void ApplyCompareMode()
        {
            _compareMode.IsText = IsText;
            _compareMode.IsOverlay = IsOverlay;
            _compareMode.IsManual = IsManual;
            _compareMode.IsByPages = IsByPages;
        }

        /// <summary>
        /// Unnamed flags default to false, so SetMode(overlay: true) gives IsText false, IsOverlay
        /// true and IsManual false.
        /// </summary>
        private void SetMode(bool text = false, bool overlay = false, bool manual = false)
        {
            IsText = text;
            IsOverlay = overlay;
            IsManual = manual;
        }

        private string Browse()
        {
            // The nullable dialog result must be exactly true; false and null both give null,
            // which the browse commands treat as no change.
            return _dialogService.ShowOpenFileDialog(Properties.Resources.OpenExistingDocument, _fileFilter, out var fileName) == true ? fileName : null;
        }
    }
}
