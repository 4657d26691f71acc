// Stand-in for Welletec.Pilot.VisualElements' IAppInfoProvider (the maker's library is not available):
// the program's information for error reports, as the program implements it.
using System;

namespace Welletec.Pilot.VisualElements.Dialogs
{
    public interface IAppInfoProvider
    {
        Type[] FilteredExceptions { get; set; }

        string GetLogFolder();

        string GetProductInfo();

        string GetOperatingSystemInfo();

        string GetExceptionInfo(Exception e);
    }
}
