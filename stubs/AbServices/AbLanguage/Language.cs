// Stand-in for the maker's language library (AbLanguage, also named LordaNia), which no registry serves.
// Loads the string resources of a culture from <culture name>.xaml in the language folder into the application's
// resources, English (en-US) underneath, so TryFindResource and GetTranslation find the texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using AbLanguage.Model;
using AlbeLix.Helper;
using CytaLin.Commons.Interfaces;

namespace AbLanguage
{
    /// <summary>
    /// Handler of <see cref="Language.LanguageChanged"/>.
    /// </summary>
    public delegate void LanguageChangedHandler(LanguageMeta newLanguage);

    /// <summary>
    /// The application's language: its string resources and the selected culture.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Culture whose texts are loaded underneath every other language.
        /// </summary>
        public const string FallbackCulture = "en-US";

        private readonly ICytaLin _logger;
        private readonly List<ResourceDictionary> _dictionaries = new List<ResourceDictionary>();

        /// <summary>
        /// Loads the given language (a culture name such as "de-DE"), or the user's UI culture when none is given.
        /// </summary>
        public Language(string language, ICytaLin logger)
        {
            _logger = logger;
            SetLanguage(language);
        }

        /// <summary>
        /// Raised when another language is loaded; the stand-in loads one language, at construction.
        /// </summary>
        public event LanguageChangedHandler LanguageChanged;

        /// <summary>
        /// The loaded language.
        /// </summary>
        public LanguageMeta SelectedLanguage { get; private set; }

        /// <summary>
        /// Loads the given language (or the user's UI culture) with English underneath. A culture without a file
        /// falls back to English.
        /// </summary>
        private void SetLanguage(string language)
        {
            var cultureName = CultureHelper.IsCultureExist(language) ? language : CultureInfo.CurrentUICulture.Name;
            var folder = ApplicationPathHelper.GetLanguageFolderPath();
            if (!File.Exists(Path.Combine(folder, cultureName + ".xaml")))
            {
                _logger?.Info("No language file for " + cultureName + ", using " + FallbackCulture);
                cultureName = FallbackCulture;
            }

            var resources = Application.Current?.Resources.MergedDictionaries;
            foreach (var name in cultureName == FallbackCulture ? new[] { FallbackCulture } : new[] { FallbackCulture, cultureName })
            {
                var dictionary = Load(Path.Combine(folder, name + ".xaml"));
                if (dictionary != null)
                {
                    _dictionaries.Add(dictionary);
                    resources?.Add(dictionary);
                }
            }

            SelectedLanguage = new LanguageMeta(CultureInfo.GetCultureInfo(cultureName));
        }

        /// <summary>
        /// The text of the given key in the selected language, else in English; null when neither has it.
        /// </summary>
        public string GetTranslation(string key)
        {
            for (var i = _dictionaries.Count - 1; i >= 0; i--)
            {
                if (_dictionaries[i].Contains(key))
                {
                    return _dictionaries[i][key] as string;
                }
            }

            _logger?.Warn("No translation for " + key);
            return null;
        }

        private ResourceDictionary Load(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (ResourceDictionary)XamlReader.Load(stream);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is XamlParseException || exception is InvalidCastException)
            {
                _logger?.Error("Could not load language file " + path, exception);
                return null;
            }
        }
    }
}
