/*
 * Checks case-insensitively whether any culture the system knows has the given name; null or empty
 * names count as not existing.
 */
using System;
using System.Globalization;
using System.Linq;

namespace AlbeLix.Helper
{
    public class CultureHelper
    {
        public static bool IsCultureExist(string cultureName)
        {

            if (string.IsNullOrEmpty(cultureName))
                return false;

            return CultureInfo.GetCultures(CultureTypes.AllCultures).Any(culture => string.Equals(culture.Name, cultureName, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
