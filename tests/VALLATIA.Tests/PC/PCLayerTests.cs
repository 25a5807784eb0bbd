using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Moq;
using VALLATIA.PC.Application;
using VALLATIA.PC.Enumerator;
using VALLATIA.PC.Log;
using VALLATIA.PC.SerialDomains.App;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Tests.Pages;
using Xunit;
using FileInfo = VALLATIA.Portable.Model.ToolUpdate.FileInfo;

namespace VALLATIA.Tests.PC
{
    /// <summary>
    /// The PC layer against the device stand-in behind a pty (stubs/Device/start.sh) and on its TCP
    /// port for the Bluetooth stand-in. Mono's SerialPort needs stubs/Device/ptyshim.so preloaded
    /// in the test process (LD_PRELOAD, see .ci/run). The tool is the demo user's 884 Mini of the
    /// web-service stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public sealed class PCLayerTests : IClassFixture<PCLayerTests.PtyDevice>
    {
        private readonly PtyDevice device;

        public PCLayerTests(PtyDevice device)
        {
            this.device = device;
        }

        [Fact]
        public async Task TheUSBEnumeratorFindsTheToolOnANamedPortAndReadsItsIdentity()
        {
            Environment.SetEnvironmentVariable("VALLATIA_SERIAL_PORTS", device.Pty);
            var tool = await USB.Enumerate().FirstOrDefaultAsync();
            Environment.SetEnvironmentVariable("VALLATIA_SERIAL_PORTS", null);

            Assert.NotNull(tool);
            Assert.Equal(ConnectionType.Usb, tool.ConnectionType);
            var info = Assert.IsType<Success<ToolInfoWithConnection>>(await tool.ToToolInfoAsync()).Value;
            Assert.Equal(DeviceType.BI884Mini, info.Type);
            Assert.Equal(Serial, info.Serial);
            Assert.Equal("0A1B2C3D", info.Hwid);
            Assert.Equal(device.Pty, info.Connection.Port);
        }

        [Fact]
        public async Task ClosingThePortRegeneratesTheSerialDomainAndRoundtripsGoOn()
        {
            var port = new PCSerialPort(device.Pty);
            var before = await port.RoundtripAsync(EmptyMessage.PC);
            Assert.True(Task.Run(() => port.Close()).Wait(10000), "closing hung");
            var after = await port.RoundtripAsync(EmptyMessage.PC);

            Assert.Equal("0A1B2C3D", Assert.IsType<Success<HC>>(before).Value.HardwareSerial);
            Assert.Equal("0A1B2C3D", Assert.IsType<Success<HC>>(after).Value.HardwareSerial);
        }

        [Fact]
        public void WriteFileUploadsTheFileThroughTheSerialDomain()
        {
            var content = Enumerable.Range(0, 300).Select(i => (byte)(i * 13)).ToArray();
            var result = new PCSerialPort(device.Pty).WriteFile(new FileInfo("fw.bin", content), 0, _ => { }, false);

            Assert.IsType<Success<int>>(result);
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(device.State, "uploads", "fw.bin")));
        }

        [Fact]
        public async Task BluetoothFindsNothingWithoutARadioAndConnectsToTheConfiguredTool()
        {
            Environment.SetEnvironmentVariable("VALLATIA_BT_DEVICE", null);
            var none = await Bluetooth.Enumerate().FirstOrDefaultAsync();
            Environment.SetEnvironmentVariable("VALLATIA_BT_DEVICE", $"00112233AABB@127.0.0.1:{device.TcpPort}/BI884 Mini {Serial}");
            var tool = await Bluetooth.Enumerate().FirstOrDefaultAsync();
            var info = await tool.ToToolInfoAsync();
            Environment.SetEnvironmentVariable("VALLATIA_BT_DEVICE", null);

            Assert.Null(none);
            Assert.Equal(ConnectionType.Bluetooth, tool.ConnectionType);
            Assert.Equal("0A1B2C3D", Assert.IsType<Success<ToolInfoWithConnection>>(info).Value.Hwid);
            Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0x33, 0xAA, 0xBB }, tool.BluetoothAddress.Value);
        }

        [Fact]
        public async Task TheMenusDeviceChoiceConnectsTheOnlyUSBToolKeepsItsFeaturesGoesOnAndThePreferredToolIsReadBack()
        {
            // The stand-in sells no feature: this test buys the tool its one.
            using (var server = new ServerStandIn(seed => seed["tools"][1]["features"] = new JArray("RESTORE_KEY_MEGAMOS")))
            {
                var app = new PagesApp();
                var persistence = new MemoryPersistence();
                persistence.StoreToken(server.Login("demo@example.com", "demo1234").Token);
                Mock.Get(app.Object).Setup(a => a.Persistence).Returns(persistence);
                Mock.Get(app.Object).As<IServerUtilsApplication>().Setup(a => a.Persistence).Returns(persistence);
                var serial = new PCApplicationSerial<CloningPage>(app.Object.Navigation, app.Object.UI);
                Mock.Get(app.Object).Setup(a => a.Serial).Returns(serial);
                Mock.Get(app.Object).As<IServerUtilsApplication>().Setup(a => a.Serial).Returns(serial);
                Mock.Get(app.Object.UI).Setup(u => u.IsVisible).Returns(true);
                Mock.Get(app.Object.UI).Setup(u => u.InvokeAsync(It.IsAny<Func<Task<HighlightableClickController<LazyToolInfo>>>>()))
                    .Returns<Func<Task<HighlightableClickController<LazyToolInfo>>>>(f => f());
                var page = new DeviceChoicePage();
                // As the menu's "Choose tool" opens it: no next page given.
                var choice = Assert.IsType<CloningPage.DeviceChoice>(CloningPageHelper.Instance.MenuPages.Single(p => p is CloningPage.DeviceChoice));
                new DeviceChoiceController<HighlightableClickController<LazyToolInfo>, CloningPage>(app.Object, page,
                    (tool, click) => new HighlightableClickController<LazyToolInfo>(tool, click), choice.Auto, choice.Next);
                Environment.SetEnvironmentVariable("VALLATIA_SERIAL_PORTS", device.Pty);

                page.Load();
                for (var i = 0; i < 200 && app.Pages.Count == 0; i++)
                    await Task.Delay(100);
                Environment.SetEnvironmentVariable("VALLATIA_SERIAL_PORTS", null);

                Assert.IsType<CloningPage.ActionChoice>(Assert.Single(app.Pages));
                Assert.Equal(Serial, serial.Controller.ToolInfo.Serial);
                Assert.Equal(new[] { "RESTORE_KEY_MEGAMOS" }, serial.Controller.Features);
                // Diagnostics reads the preferred tool back and offers its update.
                var update = new FakeControl();
                new DiagnosticsController(app.Object, update, new FakeControl()).Setup();
                Assert.True(update.Enabled.Value);
                Assert.EndsWith(Serial, update.Text.Value);
            }
        }

        [Fact]
        public void AnOldToolsDiskFolderGivesItsSerialPaddedToElevenDigitsAndItsHardwareId()
        {
            var disk = Directory.CreateDirectory(Path.Combine(device.State, "disk"));
            File.WriteAllText(Path.Combine(disk.FullName, "ULTEGRA.ID"), "0A1B2C\r\nSN: 1234567\r\n");

            Assert.Equal("12345000067", Storage.GetSerialNumber(disk));
            Assert.Equal("0A1B2C", Storage.GetHardwareSerialNumber(disk));
        }

        [Fact]
        public async Task TheLogWriterWritesTheFullLogAndTheLightOne()
        {
            var folder = Path.Combine(device.State, "logs");
            PCLogging.LogToFileFull = true;
            PCLogging.SetupLogger(() => null, (message, level) => { }, folder);
            Logger.I(LogTag.Serial, "seen by the user");
            Logger.D(LogTag.Serial, "seen by support");

            string Read(string pattern) =>
                string.Join("\n", Directory.GetFiles(folder, pattern).Select(f =>
                {
                    using (var reader = new StreamReader(File.Open(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        return reader.ReadToEnd();
                }));
            for (var i = 0; i < 50 && !Read("*.kctlog").Contains("seen by support"); i++)
                await Task.Delay(100);

            Assert.Contains("seen by the user", Read("*.kctlog"));
            Assert.Contains("seen by support", Read("*.kctlog"));
            Assert.Contains("seen by the user", Read("*.log"));
            Assert.DoesNotContain("seen by support", Read("*.log"));
        }

        private const string Serial = "88500000002";

        /// <summary>
        /// The device stand-in behind a pty pair, with its TCP port open too.
        /// </summary>
        public sealed class PtyDevice : IDisposable
        {
            public PtyDevice()
            {
                if (!(Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains("ptyshim"))
                    throw new InvalidOperationException("Mono's SerialPort needs stubs/Device/ptyshim.c built and preloaded (LD_PRELOAD), see .ci/run");
                State = Path.Combine(Path.GetTempPath(), "vallatia-pc-" + Guid.NewGuid().ToString("N"));
                TcpPort = DeviceStandIn.FreePort();
                var bin = Path.GetDirectoryName(typeof(PtyDevice).Assembly.Location);
                var root = new DirectoryInfo(bin);
                while (!File.Exists(Path.Combine(root.FullName, "stubs", "Device", "start.sh")))
                    root = root.Parent ?? throw new InvalidOperationException("stubs/Device/start.sh not found");
                var start = new ProcessStartInfo("sh", $"\"{Path.Combine(root.FullName, "stubs", "Device", "start.sh")}\" \"{State}\" {TcpPort} --serial {Serial}")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                start.EnvironmentVariables["DEVICE_EXE"] = Path.Combine(bin, "Device.exe");
                using (var process = Process.Start(start))
                {
                    Pty = process.StandardOutput.ReadLine();
                    process.WaitForExit();
                }
            }

            public string State { get; }

            public string Pty { get; }

            public int TcpPort { get; }

            public void Dispose()
            {
                foreach (var pid in new[] { "device.pid", "socat.pid" })
                    Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(State, pid)).Trim())).Kill();
                Directory.Delete(State, true);
            }
        }

        private sealed class MemoryPersistence : KeyValuePersistence
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();
            protected override string Get(string key) => values.TryGetValue(key, out var value) ? value : null;
            protected override void Set(string key, string value) => values[key] = value;
        }

        /// <summary>
        /// The tools found, in a list held in memory.
        /// </summary>
        private sealed class DeviceChoicePage : FakePage, IDeviceChoicePage<HighlightableClickController<LazyToolInfo>>
        {
            public IControllerCollection<LazyToolInfo, HighlightableClickController<LazyToolInfo>> DeviceList { get; } = new Devices();
            public IControl ConnectingControl { get; } = new FakeControl();
            public ILabel ConnectingLabel { get; } = new FakeControl();
            public IControl NoDeviceControl { get; } = new FakeControl();
            public void BlockDiscovery() { }
            public void SetBluetoothMessageBoolVisibility(bool visible) { }

            private sealed class Devices : List<HighlightableClickController<LazyToolInfo>>, IControllerCollection<LazyToolInfo, HighlightableClickController<LazyToolInfo>>
            {
                public Comparison<HighlightableClickController<LazyToolInfo>> Comparer { set { } }
                public void NotifyDataSetChanged() { }
                public void RemoveAll(IEnumerable<HighlightableClickController<LazyToolInfo>> toRemove) => RemoveAll(toRemove.Contains);
            }
        }
    }
}
