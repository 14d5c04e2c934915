/*
 * Works out the price, discount label and purchase URL for each in-app offer dialog. Every lookup
 * starts from a Dialog value: DialogDiscounts maps it to a private Discount, and that Discount
 * then selects the percentage text, the URL function segment or the fixed discounted price.
 * GetOfferUrl also combines the dialog's slug with the AppId and PromoTag from AppInformation. The
 * tables are static and read-only after type initialization, so the methods keep no state between
 * calls.
 */
using System;
using System.Collections.Generic;
using AlbeLix.Models;

namespace MinoDor.Helper
{
    public class DiscountAndUrlHelper
    {
        /// <summary>
        /// The four placeholders are filled in order with the function segment, the AppId, the
        /// dialog slug and the promo tag.
        /// </summary>
        private const string BaseUrl = @"https://go.shop-vendor.example/{0}/{1}/{2}/{3}";

        /// <summary>
        /// Every Dialog member has an entry here and in DialogDiscounts. A new member must be added
        /// to both, or the indexers in the methods below throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Dialog, string> DialogStrings = new Dictionary<Dialog, string>
        {
            { Dialog.Donation, "donation" },
            { Dialog.DonationFunctioUpgrade, "donation-functionupgrade" },
            { Dialog.TrialWithin, "trial-within" },
            { Dialog.TrialExpiredSpecialOffer, "trial-expired-specialoffer" },
            { Dialog.TrialExpired, "trial-expired" },
            { Dialog.TrialFunctionUpgrade, "trial-functionupgrade" }
        };

        /// <summary>
        /// Only TrialExpiredSpecialOffer maps to Discount20, so it is the only dialog whose price,
        /// percentage and URL function differ from the defaults.
        /// </summary>
        private static readonly Dictionary<Dialog, Discount> DialogDiscounts = new Dictionary<Dialog, Discount>()
        {
            { Dialog.Donation, Discount.None },
            { Dialog.DonationFunctioUpgrade, Discount.None },
            { Dialog.TrialWithin, Discount.None },
            { Dialog.TrialExpiredSpecialOffer, Discount.Discount20 },
            { Dialog.TrialExpired, Discount.None },
            { Dialog.TrialFunctionUpgrade, Discount.None }
        };

        private static readonly Dictionary<Discount, string> DiscountPercentage = new Dictionary<Discount, string>()
        {
            { Discount.None, @"0 %" },
            { Discount.Discount20, @"20 %" }
        };

        /// <summary>
        /// The chosen value becomes the first URL segment, so the discount alone decides which
        /// purchase function the link targets.
        /// </summary>
        private static readonly Dictionary<Discount, string> Functions = new Dictionary<Discount, string>()
        {
            { Discount.None, @"inappadbuyfull" },
            { Discount.Discount20, @"inappadbuydiscount" }
        };

        /// <summary>
        /// Keys are matched by exact double equality. A price that is not listed exactly, such as
        /// 15.00, is not found here and GetOfferPrice falls back to multiplying by 0.8. The same
        /// table decides IsPriceValid.
        /// </summary>
        internal static readonly Dictionary<double, double> Discount20Prices = new Dictionary<double, double>()
        {
            { 9.90, 7.90 },
            { 10.00, 10.00 },
            { 12.90, 9.90 },
            { 14.90, 11.90 },
            { 19.90, 15.90 },
            { 29.90, 23.90 },
            { 30.00, 23.90 },
            { 39.90, 31.90 }
        };

        /// <summary>
        /// Two lookups in a row: TrialExpiredSpecialOffer gives Discount20 and then "20 %", while
        /// every other dialog gives "0 %".
        /// </summary>
        public static string GetDiscountPercentage(Dialog dialog)
        {
            Discount discount = DialogDiscounts[dialog];
            return DiscountPercentage[discount];
        }

        public static string GetOfferUrl(AppInformation appInfo, Dialog dialog)
        {
            if (appInfo == null)
            {
                throw new ArgumentNullException(nameof(appInfo));
            }
            // A zero AppId is treated as unset and rejected, because it would otherwise appear as
            // a segment of the URL.
            if (appInfo.AppId == 0)
            {
                throw new ArgumentException("AppId is missing in AppInformation");
            }
            if (string.IsNullOrEmpty(appInfo.PromoTag))
            {
                throw new ArgumentException("PromoTag is missing in AppInformation");
            }

            // The tag is lowercased only for the suffix test, so "Shop-Portal" also matches. The
            // original tag is passed to Format, but it is lowercased together with the rest of the
            // URL.
            string promoTag = appInfo.PromoTag.ToLower();
            string dialogString = DialogStrings[dialog];

            // With a "-portal" tag, the dialog slug gets the same suffix, e.g. TrialWithin becomes
            // "trial-within-portal".
            if (promoTag.EndsWith("-portal"))
            {
                dialogString += @"-portal";
            }

            Discount discount = DialogDiscounts[dialog];
            string function = Functions[discount];
            // Example: AppId 42, tag "X-Portal" and TrialExpiredSpecialOffer give the segments
            // inappadbuydiscount/42/trial-expired-specialoffer-portal/x-portal, with the whole
            // string lowercased.
            return string.Format(BaseUrl, function, appInfo.AppId, dialogString, appInfo.PromoTag).ToLower();
        }

        /// <summary>
        /// Berechnet den Angebotspreis
        /// </summary>
        /// <param name="dialog">Das Dialog-Fenster für das zu prüfende Angebot</param>
        /// <param name="originalPrice">Der dem Benutzer angebotene Preis als Fließkommazahl</param>
        /// <returns>Der Preis ohne Angebotsrabatt, mit Rabatt oder der originale Preis, falls keine Angebotsrabatt vorgesehen</returns>
        public static double GetOfferPrice(Dialog dialog, double originalPrice)
        {
            Discount currentDiscount = DialogDiscounts[dialog];
            if (currentDiscount == Discount.Discount20)
            {
                // A listed price uses its fixed value, e.g. 14.90 becomes 11.90. Any other price
                // is multiplied by 0.8, e.g. 15.00 becomes 12.0, and the result is not rounded.
                if (Discount20Prices.ContainsKey(originalPrice))
                {
                    return Discount20Prices[originalPrice];
                }
                // Berechnet den 20 % Preisnachlass
                return originalPrice * 0.8;
            }
            // Kein Angebot
            return originalPrice;
        }

        /// <summary>
        /// Prüft, ob ein Preis vordefiniert ist
        /// </summary>
        /// <param name="price">Preis als Fließkommazahl</param>
        /// <returns>true, wenn der übergebene Preis vordefiniert ist</returns>
        public static bool IsPriceValid(double price)
        {
            // Checks only the Discount20 table and does not depend on any dialog.
            return Discount20Prices.ContainsKey(price);
        }

        public enum Dialog
        {
            Donation,
            DonationFunctioUpgrade,
            TrialWithin,
            TrialExpiredSpecialOffer,
            TrialExpired,
            TrialFunctionUpgrade
        }

        private enum Discount
        {
            None,
            Discount20
        }
    }
}
