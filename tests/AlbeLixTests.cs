/*
 * Checks the shared helper library: contact URLs, per-app folder paths, XML round trips of the
 * serializable dictionary, culture lookup and flattening of aggregate exceptions.
 * NewAppInformation gives every test a company name with a fresh GUID, so folders created under
 * local application data belong to that run alone and can be deleted afterwards. Test
 * parallelization is turned off for the whole assembly, so tests that touch shared folders,
 * environment variables or the console never run at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using AlbeLix.Collections;
using AlbeLix.Helper;
using AlbeLix.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class AlbeLixTests
    {
        /// <summary>
        /// The "N" format adds 32 hex digits with no hyphens, so each call names a new company
        /// folder.
        /// </summary>
        static AppInformation NewAppInformation() => new AppInformation
        {
            AppName = "TestApp", CompanyName = "TestCompany" + Guid.NewGuid().ToString("N"), PromoTag = "PROMO", AppId = 42, Purpose = Purpose.Promotion
        };

        [Fact]
        public void ContactUrlCarriesPromoTagDialogAndEncodedSupportObject()
        {
            var url = ApplicationContactHelper.GetContactUrl(ApplicationContactHelper.Dialog.AboutUs, NewAppInformation(), "a@b.c");
            // Splitting an absolute URL on '/' gives the scheme at index 0, an empty string at 1,
            // the host at 2 and the path segments from 3 on, so the promo tag and dialog are the
            // second and third path segments and the payload is the fourth.
            var parts = url.Split('/');
            Assert.Equal("promo", parts[4]);
            Assert.Equal("aboutus", parts[5]);
            // The support object is recovered by undoing three layers in turn: URL unescaping,
            // Base64 decoding, then UTF-8 text. The asserts then search for JSON fragments, so the
            // order of fields in the JSON does not matter.
            var json = Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(parts[6])));
            Assert.Contains("\"email\":\"a@b.c\"", json);
            Assert.Contains("\"product\":42", json);
            Assert.Contains("\"version\":\"promoversion\"", json);
            Assert.Contains("\"AppName\":\"TestApp\"", json);
        }

        [Fact]
        public void ApplicationPathsAreCreatedUnderLocalDataAndNeedNames()
        {
            var info = NewAppInformation();
            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            try
            {
                var path = ApplicationPathHelper.GetApplicationLocalAppDataPath(info);
                Assert.Equal(Path.Combine(local, info.CompanyName, info.AppName), path);
                Assert.True(Directory.Exists(path));
                Assert.Equal(Path.Combine(path, "Settings.json"), ApplicationPathHelper.GetApplicationJsonSettingsPath(info));
                Assert.Equal(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "Assets", "Languages"), ApplicationPathHelper.GetLanguageFolderPath());
            }
            finally
            {
                // Deleting the whole company folder, not just the app folder, leaves nothing
                // behind even when an assert above fails.
                Directory.Delete(Path.Combine(local, info.CompanyName), true);
            }
            // An AppInformation without a CompanyName is expected to fail with
            // NullReferenceException rather than with an argument check.
            Assert.Throws<NullReferenceException>(() => ApplicationPathHelper.GetApplicationLocalAppDataPath(new AppInformation { AppName = "x" }));
            Assert.Throws<ArgumentNullException>(() => ApplicationPathHelper.GetInstallFolderPath(null));
            Assert.Throws<ArgumentException>(() => ApplicationPathHelper.GetInstallFolderPath(new AppInformation { SetupAppId = "SetupAppIdPlaceholder" }));
        }

        [Fact]
        public void SerializableDictionaryRoundTripsThroughXml()
        {
            var dictionary = new SerializableDictionary<string, int> { { "one", 1 }, { "two", 2 } };
            var serializer = new XmlSerializer(typeof(SerializableDictionary<string, int>));
            var writer = new StringWriter();
            serializer.Serialize(writer, dictionary);
            var read = (SerializableDictionary<string, int>)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(dictionary, read);
            // A bare empty root element must read back as an empty dictionary, not as null.
            var empty = (SerializableDictionary<string, int>)serializer.Deserialize(new StringReader("<dictionary />"));
            Assert.Empty(empty);
        }

        [Fact]
        public void CultureExistsIgnoringCase()
        {
            Assert.True(CultureHelper.IsCultureExist("EN-us"));
            // An unknown culture name gives false, and so does null, rather than an exception.
            Assert.False(CultureHelper.IsCultureExist("xx-QQ-invalid"));
            Assert.False(CultureHelper.IsCultureExist(null));
        }

        [Fact]
        public void AggregateExceptionsAreFlattenedToLeaves()
        {
            var a = new InvalidOperationException();
            var b = new ArgumentException();
            var nested = new AggregateException(a, new AggregateException(b));
            // The inner AggregateException is replaced by its own inner exception, so the leaves
            // come back in depth-first order: a, then b.
            Assert.Equal(new Exception[] { a, b }, AggregateExceptionHelper.GetInnerExceptions(nested));
            // Null input gives null, not an empty array.
            Assert.Null(AggregateExceptionHelper.GetInnerExceptions(null));
        }
    }
}
