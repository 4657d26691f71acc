// Stand-in for Welletec.Pilot.XpsRender's XpsConverter (the maker's library is not available): the
// real one rewrites an OpenXPS package as an XPS package. Plain stand-in: copies the file under a
// new temporary .xps name so the rest of the program can go on with it.
using System;
using System.IO;

namespace Welletec.Pilot.XpsRender.Tools
{
    public static class XpsConverter
    {
        public static string ConvertOXpsToXps(string filePath)
        {
            try
            {
                var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xps");
                File.Copy(filePath, target);
                return target;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                throw new OxpsConvertationException(ex.Message, ex);
            }
        }
    }
}
