// Stand-in for the maker's registration (sign-in) library (AbRegistration), which no registry serves.
// No sign-in server is had: registering gives the user a local id, kept in the company's local data folder with the
// e-mail from the setting AB_USER_EMAIL. The trial days stay in force: they are counted from the first-start date
// stored in the application's local data folder.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using AbRegistration.Model.Enums;
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json.Linq;

namespace AbRegistration
{
    public static class AbRegistrationFacade
    {
        private const string RegistrationFileName = "Registration.json";

        /// <summary>
        /// Name of the file in the application's local data folder that holds the first-start date.
        /// </summary>
        public const string FirstStartFileName = "FirstStart.txt";

        private static AppInformation _appInformation;
        private static ICytaLin _logger;
        private static AbRegistrationTypeEnum _registrationType;

        /// <summary>
        /// Sets up the registration for the application; language and owner are for a registration dialog, which the
        /// stand-in does not show.
        /// </summary>
        public static void Compose(AppInformation appInformation, CultureInfo cultureInfo, ICytaLin logger, AbRegistrationTypeEnum registrationType, AbLanguage.Language language, object owner)
        {
            _appInformation = appInformation;
            _logger = logger;
            _registrationType = registrationType;
        }

        /// <summary>
        /// Registers the user unless already registered.
        /// </summary>
        public static void StartRegistration()
        {
            var registration = ReadRegistration();
            if (registration != null)
            {
                return;
            }

            registration = new JObject { ["userId"] = Guid.NewGuid().ToString("N"), ["email"] = Environment.GetEnvironmentVariable("AB_USER_EMAIL") };
            File.WriteAllText(RegistrationPath, registration.ToString());
            _logger?.Info(_registrationType + " registration done for user " + registration["userId"]);
        }

        /// <summary>
        /// Registers the user unless already registered.
        /// </summary>
        /// <returns>Whether the user is registered.</returns>
        public static Task<bool> StartRegistrationBoolean()
        {
            StartRegistration();
            return Task.FromResult(ReadRegistration() != null);
        }

        /// <summary>
        /// The registered user's e-mail; null when not registered or none given.
        /// </summary>
        public static string GetUserEmail()
        {
            return (string)ReadRegistration()?["email"];
        }

        /// <summary>
        /// The registered user's id; null when not registered.
        /// </summary>
        public static string GetUserId()
        {
            return (string)ReadRegistration()?["userId"];
        }

        /// <summary>
        /// Days left of a trial of maxDays days, counted from the first start of the application, whose date is
        /// stored on the first call; 0 when the trial is over or the stored date cannot be read.
        /// </summary>
        public static int TrialDaysLeft(int maxDays)
        {
            if (_appInformation == null)
            {
                throw new InvalidOperationException("AbRegistrationFacade.Compose must be called first.");
            }

            var path = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(_appInformation), FirstStartFileName);
            if (!File.Exists(path))
            {
                File.WriteAllText(path, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }

            if (!DateTime.TryParseExact(File.ReadAllText(path).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var firstStart))
            {
                _logger?.Error("Unreadable first-start date in " + path);
                return 0;
            }

            var daysUsed = (DateTime.Today - firstStart).Days;
            return Math.Min(maxDays, Math.Max(0, maxDays - daysUsed));
        }

        private static string RegistrationPath => Path.Combine(ApplicationPathHelper.GetCompanyLocalAppDataPath(_appInformation?.CompanyName), RegistrationFileName);

        private static JObject ReadRegistration()
        {
            if (_appInformation == null || !File.Exists(RegistrationPath))
            {
                return null;
            }

            return JObject.Parse(File.ReadAllText(RegistrationPath));
        }
    }
}
