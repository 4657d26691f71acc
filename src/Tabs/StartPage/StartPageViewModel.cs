/*
 * Backs the start page with a single group of four shell actions (open file, open folder, compare,
 * compose), each enabled only while the shell's license is valid. It listens for IsLicensed
 * changes on that license, then refreshes which of the license page or the status is shown and
 * re-queries every command. Detach removes the subscription; until then, the license's event holds
 * a reference to this view model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Welletec.Pilot.PilotPDF.Licensing;
using Welletec.Pilot.Theme;
using Welletec.Pilot.VisualElements.Tools;
using Welletec.Pilot.VisualElements.Tools.Commands;
using Microsoft.Practices.Prism.Commands;

namespace Welletec.Pilot.PilotPDF.Tabs.StartPage
{
    public class StartPageViewModel: PropertyChangedBase
    {
        private readonly MainViewModel _shell;
        /// <summary>
        /// True when the license page is requested explicitly, even while licensed.
        /// </summary>
        private bool _isLicensePage;
        private readonly List<DelegateCommand> _commands;

        internal StartPageViewModel(MainViewModel shell)
        {
            _shell = shell;

            // The group is created with Guid.Empty as its id.
            var actionCommands = new NewTabCommandGroup(System.Guid.Empty, Properties.Resources.StartPageActions);

            actionCommands.Commands.Add(new DelegateCommand(_shell.OpenFile, IsLicensed)
            {
                Caption = Properties.Resources.StartPageOpenFile,
                Hint = Properties.Resources.StartPageOpenFileHint,
                Icon = Icons.Instance.AttachDocumentIcon
            });

            actionCommands.Commands.Add(new DelegateCommand(_shell.OpenFolder, IsLicensed)
            {
                Caption = Properties.Resources.OpenFolder,
                Hint = Properties.Resources.OpenFolderHint,
                Icon = Icons.Instance.OpenFolderIcon
            });

            actionCommands.Commands.Add(new DelegateCommand(_shell.CompareDocuments, IsLicensed)
            {
                Caption = Properties.Resources.CompareDocuments,
                Hint = Properties.Resources.CompareDocumentsHint,
                Icon = Icons.Instance.CompareWithIcon
            });

            actionCommands.Commands.Add(new DelegateCommand(_shell.ComposeDocuments, IsLicensed)
            {
                Caption = Properties.Resources.ComposeDocuments,
                Hint = Properties.Resources.ComposeDocumentsHint,
                Icon = Icons.Instance.XpsMergerIcon
            });

            CommandGroups = new[] { actionCommands };

            // Keeps the commands so OnLicensePropertyChanged can re-raise CanExecuteChanged on
            // each one.
            _commands = actionCommands.Commands.OfType<DelegateCommand>().ToList();

            _shell.License.PropertyChanged += OnLicensePropertyChanged;
        }

        public IEnumerable<NewTabCommandGroup> CommandGroups { get; }

        public LicenseViewModel License => _shell.License;

        public bool IsLicensePage
        {
            get => _isLicensePage;
            set
            {
                // An unchanged value raises no notifications.
                if (_isLicensePage == value)
                {
                    return;
                }
                _isLicensePage = value;
                NotifyOfPropertyChange(() => IsLicensePage);
                NotifyOfPropertyChange(() => ShowLicensePage);
                NotifyOfPropertyChange(() => ShowLicenseStatus);
            }
        }

        /// <summary>
        /// ShowLicensePage and ShowLicenseStatus are always exact opposites. Unlicensed shows the
        /// page; licensed shows the status unless IsLicensePage is set.
        /// </summary>
        public bool ShowLicensePage => !License.IsLicensed || IsLicensePage;

        public bool ShowLicenseStatus => License.IsLicensed && !IsLicensePage;

        public ObservableCollection<RecentFileViewModel> RecentFiles => _shell.RecentFileItems;

        public void Detach() => _shell.License.PropertyChanged -= OnLicensePropertyChanged;

        private bool IsLicensed()
        {
            return _shell.License.IsLicensed;
        }

        private void OnLicensePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsLicensed changes affect what this view model exposes.
            if (e.PropertyName != nameof(LicenseViewModel.IsLicensed))
            {
                return;
            }
            NotifyOfPropertyChange(() => ShowLicensePage);
            NotifyOfPropertyChange(() => ShowLicenseStatus);
            // Re-querying makes each button check IsLicensed again, enabling or disabling it at
            // once.
            foreach (var command in _commands)
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
