/*
 * Runs the registration and API-event facades against a local FileHost that serves a GUID-named
 * temp folder. The constructor creates the StubApp subfolder and starts the host. Dispose stops
 * the host, deletes the temp folder, and removes the company folder under local application data
 * if a test created one. The event test swaps Console.Out and sets the events URL environment
 * variable, and restores both in finally so later tests see neither.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using AbApi.Helper;
using AbApi.Interfaces;
using AbRegistration;
using AbRegistration.Model.Enums;
using AlbeLix.Models;
using DownloadHost;
using MinoDor.Model.AbApi;
using Xunit;

namespace Tests
{
    public class StubsTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "StubsTests" + Guid.NewGuid().ToString("N"));
        readonly AppInformation _info = new AppInformation { AppName = "StubApp", CompanyName = "StubCompany" + Guid.NewGuid().ToString("N"), Version = 1.0 };
        readonly FileHost _host;

        public StubsTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "StubApp"));
            _host = new FileHost(_dir, 0);
            _host.Start();
        }

        public void Dispose()
        {
            _host.Dispose();
            Directory.Delete(_dir, true);
            var company = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _info.CompanyName);
            if (Directory.Exists(company))
            {
                Directory.Delete(company, true);
            }
        }

        [Fact]
        public void TrialDaysAreCountedFromTheStoredFirstStartDate()
        {
            // Compose sets up the facade with this app information before TrialDaysLeft is asked.
            // With no first-start date written yet, the full 30 days remain.
            AbRegistrationFacade.Compose(_info, CultureInfo.InvariantCulture, null, AbRegistrationTypeEnum.Optional, null, null);
            Assert.Equal(30, AbRegistrationFacade.TrialDaysLeft(30));

            // The first-start file lives in the app's local data folder, so writing it directly
            // lets the test set any start date.
            var firstStart = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _info.CompanyName, "StubApp", AbRegistrationFacade.FirstStartFileName);
            File.WriteAllText(firstStart, DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"));
            // A start 10 days ago leaves 30 - 10 = 20 days. A start 45 days ago would give -15,
            // which is clamped to 0.
            Assert.Equal(20, AbRegistrationFacade.TrialDaysLeft(30));
            File.WriteAllText(firstStart, DateTime.Today.AddDays(-45).ToString("yyyy-MM-dd"));
            Assert.Equal(0, AbRegistrationFacade.TrialDaysLeft(30));
            File.WriteAllText(firstStart, "not a date");
            // Text that is not a date counts as expired with 0 days left, not as a fresh start.
            Assert.Equal(0, AbRegistrationFacade.TrialDaysLeft(30));
        }

        [Fact]
        public async Task ApiEventsReachMinoDorsHandlerOfTheirTypeTheUnknownOneOtherwiseAndRunOnlyWhenValid()
        {
            // There are three events. DebugInfo has its own handler. Lottery has no entry and
            // falls back to the Unknown handler. DownloadUpdate finds its handler but fails
            // validation because of its ftp URL.
            File.WriteAllText(Path.Combine(_dir, "events.json"),
                "[{\"type\":\"DebugInfo\",\"data\":{\"build\":\"42\"}},{\"type\":\"Lottery\",\"data\":{\"ticket\":\"7\"}},{\"type\":\"DownloadUpdate\",\"data\":{\"url\":\"ftp://host/setup.zip\",\"version\":\"2.0\"}}]");
            var handlers = new Dictionary<ApiEventHandler, IAbApiEventHandler>
            {
                [ApiEventHandler.DebugInfo] = new DefaultDebugInfoHandler(),
                [ApiEventHandler.Unknown] = new DefaultDebugInfoHandler(),
                [ApiEventHandler.DownloadUpdate] = new DefaultDownloadUpdateHandler()
            };
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            // The environment variable points the events request at the local host's events.json.
            Environment.SetEnvironmentVariable("AB_API_EVENTS_URL", $"http://127.0.0.1:{_host.Port}/events.json");
            try
            {
                // Only the two events that run are counted, so the result is 2.
                Assert.Equal(2, await ApiEventHelper.ProcessEventsAsync(_info, handlers, null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("AB_API_EVENTS_URL", null);
                Console.SetOut(console);
            }
            // Both debug handlers print "key : value" lines to the captured console, so the ticket
            // line shows that the Lottery event reached the Unknown handler.
            Assert.Contains("build : 42", output.ToString());
            Assert.Contains("ticket : 7", output.ToString());
        }
    }
}
