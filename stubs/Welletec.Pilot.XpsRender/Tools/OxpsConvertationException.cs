// Stand-in for Welletec.Pilot.XpsRender's OxpsConvertationException (the maker's library is not
// available): thrown when an OpenXPS file cannot be converted.
using System;

namespace Welletec.Pilot.XpsRender.Tools
{
    public class OxpsConvertationException : Exception
    {
        public OxpsConvertationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
