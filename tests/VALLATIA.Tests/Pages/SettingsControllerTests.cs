using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Moq;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using Xunit;

namespace VALLATIA.Tests.Pages
{
    /// <summary>
    /// Firmware updates from the settings page, against the web-service stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public sealed class SettingsControllerTests : IDisposable
    {
        private readonly List<string> errors = new List<string>();
        private readonly SettingsPage page = new SettingsPage();
        private ServerStandIn server;
        private DeviceStandIn device;

        public SettingsControllerTests() => Logger.Logging += OnLogging;

        public void Dispose()
        {
            Logger.Logging -= OnLogging;
            server?.Dispose();
            device?.Dispose();
        }

        [Fact]
        public async Task AnUpdateDownloadsTheFirmwareCopiesItToTheToolAndReportsSuccess()
        {
            server = new ServerStandIn();
            device = new DeviceStandIn(DeviceType.BI884Mini, "10.3");
            var app = new PagesApp();
            // After each file the tool restarts and is found again among the USB tools.
            app.SerialMock.Setup(s => s.EnumerateUSBConnected(It.IsAny<CancellationToken?>())).Returns(() => new YieldAsyncEnumerable<LazyToolInfo>(async consumer =>
                await consumer.YieldAsync(await LazyToolInfo.CreateAsync(ConnectionType.Usb, device.Connect(), null))));

            await new SettingsController(app.Object, page).InstallFirmwareUpdatesAsync(device.Tool());

            Assert.Empty(errors);
            Assert.Equal("BI884 Mini firmware 10.3", File.ReadAllText(Path.Combine(device.State, "uploads", "UFW884M.bin")));
            Assert.Equal(Loc.Done, page.UpdateStatus.Text.Value);
            Assert.Equal(1.0, page.UpdateProgress.Value);
        }

        [Fact]
        public async Task ADownloadErrorEndsTheUpdateWithTheServersMessage()
        {
            // A server with no firmware for any tool.
            server = new ServerStandIn(seed => seed.Remove("firmware"));
            var tool = new ToolInfoWithConnection(DeviceType.BI884Mini, "10.3", ConnectionType.Usb, null, "88500000002", "hw", default(BluetoothAddress), null);

            await new SettingsController(new PagesApp().Object, page).InstallFirmwareUpdatesAsync(tool);

            Assert.Contains(errors, e => e.Contains("No firmware for this tool"));
            Assert.Equal(Loc.Error, page.UpdateStatus.Text.Value);
            Assert.Equal(new[] { true, false }, page.UpdatingValues);
            var request = JArray.Parse(new HttpClient().GetStringAsync(server.Uri + "/debug/downloads").Result).Single();
            Assert.Contains("No firmware for this tool", (string)request["error_message"]);
        }

        private void OnLogging(object sender, LogEventArgs e)
        {
            if (e.Level == LogLevel.Error)
                errors.Add(e.Message);
        }

        private sealed class SettingsPage : FakePage, ISettingsPage
        {
            public List<bool> UpdatingValues { get; } = new List<bool>();
            public bool Closing => false;
            public IButton DeviceListButton { get; } = new FakeControl();
            public IControl InstallFirmwareUpdatesButton => null;
            public IControl InstallSoftwareUpdatesButton => null;
            public IProgressBar UpdateProgress { get; } = new Mock<IProgressBar>().SetupAllProperties().Object;
            public ILabel UpdateStatus { get; } = new FakeControl();
            public bool Updating { set => UpdatingValues.Add(value); }
            public Task InstallFirmwareUpdates(params ToolInfoWithConnection[] tools) => throw new NotSupportedException();
        }
    }
}
