// Stand-in for Welletec.Pilot.Common's ApplicationCultureInfo (the maker's library is not
// available): the cultures the program is localized for (ru-RU, en-US) and the one to use.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welletec.Pilot.Common
{
    public static class ApplicationCultureInfo
    {
        private static readonly string[] SupportedCultureNames = { "ru-RU", "en-US" };

        public static IEnumerable<CultureInfo> GetSupportedCultures()
        {
            return SupportedCultureNames.Select(name => new CultureInfo(name)).ToList();
        }

        /// <summary>
        /// The supported culture of the current UI culture's language; the first supported culture
        /// when the language is not supported.
        /// </summary>
        public static CultureInfo GetCurrentCultureFromSupported()
        {
            var current = CultureInfo.CurrentUICulture;
            var supported = GetSupportedCultures().ToList();
            return supported.FirstOrDefault(c => c.Name == current.Name)
                   ?? supported.FirstOrDefault(c => c.TwoLetterISOLanguageName == current.TwoLetterISOLanguageName)
                   ?? supported[0];
        }
    }
}
