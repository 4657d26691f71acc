// Stand-in for Welletec.Pilot.VisualElements' ExceptionDialogViewModelBuilder (the maker's library is not
// available): builds the error dialog's view model from an exception or an error message, titled with
// the assembly's name.
using System;
using System.Reflection;
using System.Windows.Media;

namespace Welletec.Pilot.VisualElements.Dialogs
{
    public class ExceptionDialogViewModelBuilder
    {
        private readonly Assembly _assembly;

        public ExceptionDialogViewModelBuilder(Assembly assembly)
        {
            _assembly = assembly;
        }

        public ExceptionDialogViewModel Exception(Exception exception, ImageSource icon)
        {
            return new ExceptionDialogViewModel
            {
                Title = GetTitle(),
                Message = exception?.Message,
                Details = exception?.ToString(),
                Icon = icon
            };
        }

        public ExceptionDialogViewModel Error(string message, string processName, ExceptionLevel level, ImageSource icon, object additionalContent)
        {
            return new ExceptionDialogViewModel
            {
                Title = GetTitle(),
                Message = message,
                ProcessName = processName,
                Icon = icon,
                AdditionalContent = additionalContent
            };
        }

        private string GetTitle()
        {
            return _assembly?.GetName().Name;
        }
    }
}
