// Stand-in for Welletec.Pilot.Common's ErrorMessageBuilder (the maker's library is not available):
// the text of an exception for error reports.
using System;

namespace Welletec.Pilot.Common
{
    public static class ErrorMessageBuilder
    {
        public static string GetExceptionInfo(Exception exception)
        {
            return exception == null ? string.Empty : exception.ToString();
        }
    }
}
