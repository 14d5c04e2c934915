/*
 * Covers the purchase and support helpers: offer URLs and prices per dialog, settings saved to and
 * loaded from JSON, the system-information zip, and the download-update event handler.
 * TestSettings derives from BaseSettings to add one property and to supply the path-taking
 * constructor that Save relies on. Tests that create a log or folders under local application data
 * use GUID-named companies and temp files. They delete them in finally blocks, so a failed assert
 * leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using AbApi.Models;
using AlbeLix.Models;
using CytaLin;
using MinoDor.Helper;
using MinoDor.Model.AbApi;
using Newtonsoft.Json.Linq;
using Xunit;
using Dialog = MinoDor.Helper.DiscountAndUrlHelper.Dialog;

namespace Tests
{
    public class MinoDorTests
    {
        [Fact]
        public void OfferUrlNamesFunctionAppDialogAndPromoTagInLowerCase()
        {
            var info = new AppInformation { AppId = 42, PromoTag = "Promo-PORTAL" };
            // The URL is built from a buy segment chosen by the dialog, the app id, the dialog
            // name in hyphenated form and the promo tag, all in lower case, so "Promo-PORTAL"
            // becomes "promo-portal".
            Assert.Equal("https://go.shop-vendor.example/inappadbuydiscount/42/trial-expired-specialoffer-portal/promo-portal",
                DiscountAndUrlHelper.GetOfferUrl(info, Dialog.TrialExpiredSpecialOffer));
            info.PromoTag = "Web";
            // For TrialWithin the buy segment switches from the discount form to the full-price
            // form, and "Web" is lower-cased to "web".
            Assert.Equal("https://go.shop-vendor.example/inappadbuyfull/42/trial-within/web", DiscountAndUrlHelper.GetOfferUrl(info, Dialog.TrialWithin));
        }

        [Fact]
        public void OfferUrlNeedsAppInformationAppIdAndPromoTag()
        {
            // A null AppInformation gives the narrower ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => DiscountAndUrlHelper.GetOfferUrl(null, Dialog.TrialExpired));
            // AppId left at its default 0 fails, and so does a missing PromoTag; both give
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => DiscountAndUrlHelper.GetOfferUrl(new AppInformation { PromoTag = "web" }, Dialog.TrialExpired));
            Assert.Throws<ArgumentException>(() => DiscountAndUrlHelper.GetOfferUrl(new AppInformation { AppId = 1 }, Dialog.TrialExpired));
        }

        [Fact]
        public void OfferPriceTakesListedDiscountPricesElseTwentyPercentOnlyForTheSpecialOffer()
        {
            // Worked prices for the special offer: 30.00 maps to the listed 23.90, and 10.00 comes
            // back as 10.00. 50.0 is not listed and gets 20 % off, giving 40.0, which is compared
            // to 10 decimal places because the product is a double.
            Assert.Equal(23.90, DiscountAndUrlHelper.GetOfferPrice(Dialog.TrialExpiredSpecialOffer, 30.00));
            Assert.Equal(10.00, DiscountAndUrlHelper.GetOfferPrice(Dialog.TrialExpiredSpecialOffer, 10.00));
            Assert.Equal(40.0, DiscountAndUrlHelper.GetOfferPrice(Dialog.TrialExpiredSpecialOffer, 50.0), 10);
            // Other dialogs keep the full price, in line with the "0 %" reported for Donation.
            Assert.Equal(30.00, DiscountAndUrlHelper.GetOfferPrice(Dialog.TrialExpired, 30.00));
            Assert.Equal("20 %", DiscountAndUrlHelper.GetDiscountPercentage(Dialog.TrialExpiredSpecialOffer));
            Assert.Equal("0 %", DiscountAndUrlHelper.GetDiscountPercentage(Dialog.Donation));
            // 19.90 counts as a valid price, while 19.99 does not.
            Assert.True(DiscountAndUrlHelper.IsPriceValid(19.90));
            Assert.False(DiscountAndUrlHelper.IsPriceValid(19.99));
        }

        class TestSettings : BaseSettings
        {
            public string Folder { get; set; }

            public TestSettings()
            {
            }

            /// <summary>
            /// The path constructor ties the instance to its file, so Save takes no argument.
            /// </summary>
            public TestSettings(string path) : base(path)
            {
            }
        }

        [Fact]
        public void SettingsAreSavedToTheirFileAndLoadedBackWithDerivedValues()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            try
            {
                // MainWindowTop is never set, so it must load as null. IsAutomaticUpdateEnabled is
                // never set either, yet it must read true after loading.
                new TestSettings(path) { Folder = "albums", MainWindowLeft = 12.5, IsExpired = true, Version = 1.2 }.Save();
                var loaded = BaseSettings.Load<TestSettings>(path);
                Assert.Equal("albums", loaded.Folder);
                Assert.Equal(12.5, loaded.MainWindowLeft);
                Assert.Null(loaded.MainWindowTop);
                Assert.True(loaded.IsExpired && loaded.IsAutomaticUpdateEnabled);
                loaded.Language = "de";
                // A loaded object saves back to the file it came from, so Load keeps the path.
                loaded.Save();
                // The non-generic Load returns a BaseSettings, which is enough to read Language.
                Assert.Equal("de", BaseSettings.Load(path).Language);
                File.WriteAllText(path, "{ broken");
                // Malformed JSON makes Load return null instead of throwing.
                Assert.Null(BaseSettings.Load(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task SystemInformationZipHoldsTheAppLogFilesAndAdditionalFiles()
        {
            var info = new AppInformation { AppName = "InfoApp", CompanyName = "InfoCompany" + Guid.NewGuid().ToString("N"), Version = 1 };
            var companyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), info.CompanyName);
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            var extra = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(extra, "extra");
            var log = new Log(info, "1.0");
            try
            {
                log.Info("line-for-the-report");
                // Passing the log makes its file part of the zip. Afterwards the log must be
                // locked again (IsUnlocked false), whatever state the helper needed while reading
                // it.
                Assert.True(await SystemInfoHelper.WriteSysInfoToFile(zip, info, log, new List<string> { extra }));
                Assert.False(log.IsUnlocked);
                // No copy of logfile.log may be left in the temp folder, and the extra file must
                // still exist after it is added.
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "logfile.log")));
                Assert.True(File.Exists(extra));
                using (var archive = ZipFile.OpenRead(zip))
                {
                    var names = archive.Entries.Select(e => e.Name).ToList();
                    // Exactly two entries are expected: logfile.log and the extra file. They are
                    // matched by Name, which leaves out any folder part of the entry.
                    Assert.Equal(2, names.Count);
                    Assert.Contains(Path.GetFileName(extra), names);
                    using (var reader = new StreamReader(archive.GetEntry("logfile.log").Open()))
                    {
                        Assert.Contains("line-for-the-report", reader.ReadToEnd());
                    }
                }
            }
            finally
            {
                log.Shutdown();
                Directory.Delete(companyFolder, true);
                File.Delete(zip);
                File.Delete(extra);
            }
        }

        [Fact]
        public async Task SystemInformationZipIsNotWrittenWithoutAnyLogFile()
        {
            var info = new AppInformation { AppName = "InfoApp", CompanyName = "InfoCompany" + Guid.NewGuid().ToString("N") };
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                // With no log and no extra files there is nothing to put in the zip, so the call
                // returns false and writes no file. The company folder still exists afterwards,
                // because the unconditional Directory.Delete in finally would otherwise throw.
                Assert.False(await SystemInfoHelper.WriteSysInfoToFile(zip, info, null, null));
                Assert.False(File.Exists(zip));
            }
            finally
            {
                Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), info.CompanyName), true);
            }
        }

        [Fact]
        public void DownloadUpdateEventIsPreparedFromItsDataAndValidOnlyWithHttpUrlAndAppName()
        {
            var handler = new DefaultDownloadUpdateHandler
            {
                Data = new AbApiEventData { Type = "DownloadUpdate", AppName = "UpdateApp" + Guid.NewGuid().ToString("N"), Data = JObject.Parse("{\"url\":\"http://127.0.0.1:1/files/update.zip\",\"version\":\"2.0\"}") }
            };
            // Prepare runs again after every change below, because Validate checks what Prepare
            // took from the data.
            handler.Prepare();
            Assert.True(handler.Validate());

            // An ftp URL fails validation, and Execute returns false for the same event.
            handler.Data.Data["url"] = "ftp://127.0.0.1/files/update.zip";
            handler.Prepare();
            Assert.False(handler.Validate());
            Assert.False(handler.Execute());

            handler.Data.Data["url"] = "https://127.0.0.1:1/files/update.zip";
            // Even with an https URL, an empty AppName fails validation, so both the URL scheme
            // and the app name must be right.
            handler.Data.AppName = "";
            handler.Prepare();
            Assert.False(handler.Validate());
        }
    }
}
