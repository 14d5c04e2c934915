// Stand-in for the maker's language library (AbLanguage.Model, also named LordaNia.Model), which no registry serves.
using System.Globalization;

namespace AbLanguage.Model
{
    /// <summary>
    /// Describes a loaded language.
    /// </summary>
    public class LanguageMeta
    {
        public LanguageMeta(CultureInfo cultureInfo)
        {
            CultureInfo = cultureInfo;
        }

        /// <summary>
        /// The culture of the language, e.g. en-US.
        /// </summary>
        public CultureInfo CultureInfo { get; }

        /// <summary>
        /// The name of the language in its own tongue, e.g. "English (United States)".
        /// </summary>
        public string LanguageName => CultureInfo.NativeName;
    }
}
