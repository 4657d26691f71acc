/*
 * Builds the read-only text for an about dialog (title, version and operating system description)
 * once, in the constructor, and exposes two commands that open the license page and the log
 * location through the shell. Every value is stored in a readonly field or a property set only
 * here, so nothing changes after construction.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Input;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Utils;
using Welletec.Pilot.VisualElements.Tools;
using Microsoft.Practices.Prism.Commands;
using Microsoft.VisualBasic.Devices;

namespace Welletec.Pilot.PilotPDF.AboutDialog
{
    public class AboutDialogViewModel : PropertyChangedBase
    {
        private readonly string _logsPath;
        private readonly string _version;
        private readonly string _osInfo;
        private readonly string _title;

        private readonly DelegateCommand _showLicenseCommand;
        private readonly DelegateCommand _showLogCommand;

        public ICommand ShowLicenseCommand => _showLicenseCommand;
        public ICommand ShowLogCommand => _showLogCommand;

        public string SupportLogLocationText { get; private set; }

        public AboutDialogViewModel(string productName, string logsPath)
        {
            _logsPath = logsPath;

            if (ClientVersionExtension.GetFakeVersion() is Version fakeVersion)
            {
                _version = $"{fakeVersion}.0";
                _version = string.Format(Properties.Resources.VersionStringFormat, _version);
            }
            else
            {
                var attributes = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);
                // When the entry assembly carries no AssemblyFileVersionAttribute, the version
                // text is empty and VersionStringFormat is still applied to it.
                _version = attributes.Length == 0 ? string.Empty : ((System.Reflection.AssemblyFileVersionAttribute)attributes[0]).Version;
                _version = string.Format(Properties.Resources.VersionStringFormat, _version);
            }

            var osNameLine = string.Format(Properties.Resources.OsNameStringFormat, new Computer().Info.OSFullName);
            // This reports the bitness of the operating system, not of the process, so a 32-bit
            // process on 64-bit Windows shows "64".
            var osTypeLine = string.Format(Properties.Resources.OsTypeStringFormat, Environment.Is64BitOperatingSystem ? "64" : "32");
            _osInfo = osNameLine + Environment.NewLine + osTypeLine;
            _title = string.Format(Properties.Resources.AboutProgramFormat, productName);
            SupportLogLocationText = Properties.Resources.SupportProgramFormat;
            _showLicenseCommand = new DelegateCommand(ShowLicense);
            _showLogCommand = new DelegateCommand(ShowLog);
            // The values above were assigned to fields directly, so one notification for all
            // properties lets bindings read them.
            NotifyOfAllPropertiesChanged();
        }


        public string Title => _title;
        public string Version => _version;
        public string OsInfo => _osInfo;

        private void ShowLicense()
        {
            // Opens license.htm from a folder named after the current UI culture under the
            // application base directory, e.g. BaseDirectory\de-DE\license.htm, with the program
            // the shell associates with the file.
            Process.Start(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, 
                Thread.CurrentThread.CurrentUICulture.ToString(), "license.htm"));
        }

        private void ShowLog()
        {
            // The logs path given to the constructor is passed to the shell unchanged.
            Process.Start(_logsPath);
        }
    }
}
