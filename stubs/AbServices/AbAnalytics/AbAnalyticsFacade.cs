// Stand-in for the maker's analytics library (AbAnalytics), which no registry serves. No analytics server is had:
// tracking writes what would be sent to the log.
using System.Threading.Tasks;
using AbLanguage;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;

namespace AbAnalytics
{
    public static class AbAnalyticsFacade
    {
        private static AppInformation _appInformation;
        private static string _userEmail;
        private static string _userId;
        private static Language _language;
        private static ICytaLin _logger;

        /// <summary>
        /// Sets up the analytics for the application and the registered user.
        /// </summary>
        public static void Compose(AppInformation appInformation, string userEmail, string userId, Language language, ICytaLin logger)
        {
            _appInformation = appInformation;
            _userEmail = userEmail;
            _userId = userId;
            _language = language;
            _logger = logger;
        }

        /// <summary>
        /// Tracks the promo tag the application was distributed with for the user.
        /// </summary>
        public static Task TrackPromoTag()
        {
            return Task.Run(() => _logger?.Info("Analytics: promo tag " + _appInformation.PromoTag + " of " + _appInformation.AppName + " for user " + _userId + " (" + _userEmail + "), language " + _language?.SelectedLanguage?.LanguageName));
        }
    }
}
