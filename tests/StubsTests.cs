using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using AbApi.Helper;
using AbApi.Interfaces;
using AbApi.Models;
using AbRegistration;
using AbRegistration.Model.Enums;
using AbUpdate;
using AbUpdate.Model.Enums;
using AbUpdate.Model.Models;
using AbUpdate.Model.Remote;
using AlbeLix.Models;
using DownloadHost;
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
            AbRegistrationFacade.Compose(_info, CultureInfo.InvariantCulture, null, AbRegistrationTypeEnum.Optional, null, null);
            Assert.Equal(30, AbRegistrationFacade.TrialDaysLeft(30));

            var firstStart = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _info.CompanyName, "StubApp", AbRegistrationFacade.FirstStartFileName);
            File.WriteAllText(firstStart, DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"));
            Assert.Equal(20, AbRegistrationFacade.TrialDaysLeft(30));
            File.WriteAllText(firstStart, DateTime.Today.AddDays(-45).ToString("yyyy-MM-dd"));
            Assert.Equal(0, AbRegistrationFacade.TrialDaysLeft(30));
            File.WriteAllText(firstStart, "not a date");
            Assert.Equal(0, AbRegistrationFacade.TrialDaysLeft(30));
        }

        [Fact]
        public async Task UpdateCheckComparesTheManifestVersionAndRetrieveDownloadsTheUpdate()
        {
            File.WriteAllText(Path.Combine(_dir, "StubApp", "update.json"), $"{{\"version\": 1.5, \"type\": \"Automatic\", \"url\": \"http://127.0.0.1:{_host.Port}/StubApp/setup.zip\"}}");
            File.WriteAllBytes(Path.Combine(_dir, "StubApp", "setup.zip"), new byte[] { 1, 2, 3 });
            var download = Path.Combine(_dir, "download");
            var manager = new AbUpdateManager(null, new RemoteUpdateService(null, new RemoteUpdateEndpoint(null, $"http://127.0.0.1:{_host.Port}", null), download));

            var result = await manager.CheckForUpdateAsync(_info, CultureInfo.InvariantCulture, false);
            Assert.True(result.IsUpdateAvailable);
            Assert.Equal(UpdateType.Automatic, result.UpdateType);
            Assert.Equal(1.5, result.UpdateVersion);

            var states = new List<UpdateDownloadState>();
            Assert.True(await manager.RetrieveUpdateAsync(_info, CultureInfo.InvariantCulture, false, e => states.Add(e.UpdateDownloadState)));
            Assert.Equal(new[] { UpdateDownloadState.Downloading, UpdateDownloadState.Downloaded }, states);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(download, "setup.zip")));

            _info.Version = 1.5;
            Assert.False((await manager.CheckForUpdateAsync(_info, CultureInfo.InvariantCulture, false)).IsUpdateAvailable);
            Assert.False(await manager.RetrieveUpdateAsync(_info, CultureInfo.InvariantCulture, false, null));
        }

        class RecordingHandler : AbApiEventHandler
        {
            public readonly List<string> Executed = new List<string>();
            string _text;

            public override void Prepare() => _text = (string)Data.Data["text"];
            public override bool Validate() => _text != null;
            public override void ExecuteInternal() => Executed.Add(Data.Type + ":" + _text + ":" + Data.AppName);
        }

        [Fact]
        public async Task ApiEventsRunTheHandlerOfTheirTypeTheUnknownHandlerOtherwiseAndOnlyWhenValid()
        {
            File.WriteAllText(Path.Combine(_dir, "events.json"),
                "[{\"type\":\"TextMessage\",\"data\":{\"text\":\"hi\"}},{\"type\":\"Lottery\",\"data\":{\"text\":\"?\"}},{\"type\":\"textmessage\",\"data\":{}}]");
            var textHandler = new RecordingHandler();
            var unknownHandler = new RecordingHandler();
            var handlers = new Dictionary<ApiEventHandler, IAbApiEventHandler> { [ApiEventHandler.TextMessage] = textHandler, [ApiEventHandler.Unknown] = unknownHandler };
            Environment.SetEnvironmentVariable("AB_API_EVENTS_URL", $"http://127.0.0.1:{_host.Port}/events.json");
            try
            {
                Assert.Equal(2, await ApiEventHelper.ProcessEventsAsync(_info, handlers, null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("AB_API_EVENTS_URL", null);
            }
            Assert.Equal(new[] { "TextMessage:hi:StubApp" }, textHandler.Executed);
            Assert.Equal(new[] { "Lottery:?:StubApp" }, unknownHandler.Executed);
        }
    }
}
