/*
 * Builds a support contact URL whose segments are the lowercased promo tag, the lowercased dialog
 * name and a payload describing the user and the app. The payload is a SupportObject filled from
 * AppInformation and WindowsVersionHelper, serialized to JSON, passed through
 * StringHelper.Base64Encode and percent-escaped.
 */
using System;
using AlbeLix.Models;
using Newtonsoft.Json;

namespace AlbeLix.Helper
{
    public static class ApplicationContactHelper
    {
        private static string BaseContactUrl = @"https://go.vendor.example/needhelp/{0}/{1}/{2}";

        public enum Dialog
        {
            AboutUs,
            Registration,
            Settings
        }

        public static string GetContactUrl(Dialog dialog, AppInformation appInfo, string userEmail)
        {
            // Enum names are lowercased, e.g. Dialog.AboutUs gives "aboutus"; a null PromoTag
            // makes the ToLower call below throw.
            string dial = dialog.ToString().ToLower();
            string parameters = GetContactUrlParameters(appInfo, userEmail);

            return string.Format(BaseContactUrl, appInfo.PromoTag.ToLower(), dial, parameters);
        }

        private static string GetContactUrlParameters(AppInformation appInformation, string userEmail)
        {
            SupportObject supportObject = new SupportObject();
            supportObject.Email = userEmail;
            supportObject.Product = appInformation.AppId;

            // Win81 and Win8 both map to windows8, and any version not listed falls to
            // windowsvista.
            switch (WindowsVersionHelper.Version)
            {
                case WindowsVersion.Win10:
                    supportObject.Os = OsEnum.windows10;
                    break;
                case WindowsVersion.Win81:
                    supportObject.Os = OsEnum.windows8;
                    break;
                case WindowsVersion.Win8:
                    supportObject.Os = OsEnum.windows8;
                    break;
                case WindowsVersion.Win7:
                    supportObject.Os = OsEnum.windows7;
                    break;
                default:
                    supportObject.Os = OsEnum.windowsvista;
                    break;
            }

            // Website apps are freeversion when the TipScreen feature is on, otherwise
            // testversion; Promotion and Shop map directly, and any other purpose leaves Version
            // at its default value.
            if (appInformation.Purpose == Purpose.Website)
            {
                if (appInformation.Features.TipScreen) supportObject.Version = VersionEnum.freeversion;
                else
                    supportObject.Version = VersionEnum.testversion;
            }
            else
            {
                if (appInformation.Purpose == Purpose.Promotion)
                {
                    supportObject.Version = VersionEnum.promoversion;
                }
                else
                {
                    if (appInformation.Purpose == Purpose.Shop)
                    {
                        supportObject.Version = VersionEnum.fullversion;
                    }
                }
            }

            supportObject.Extras.Add("AppName", appInformation.AppName);
            supportObject.Extras.Add("PromoTag", appInformation.PromoTag);
            supportObject.Extras.Add("WindowsVersion",WindowsVersionHelper.VersionString);
            supportObject.Extras.Add("is64bit", WindowsVersionHelper.is64bit().ToString());

            var jsonString = JsonConvert.SerializeObject(supportObject);

            var encodejsonString = StringHelper.Base64Encode(jsonString);  //encode string to 64 base
            // Escaping lets the encoded payload sit in one path segment even if it contains
            // characters such as '/' or '+'.
            return Uri.EscapeDataString(encodejsonString);
        }
    }
}
