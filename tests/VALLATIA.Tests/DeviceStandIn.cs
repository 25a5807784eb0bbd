using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Tests
{
    /// <summary>
    /// Runs the device stand-in (stubs/Device) on a free loopback port with its own state folder:
    /// the key on the tool is its key.bin, what it received is under uploads.
    /// </summary>
    public sealed class DeviceStandIn : IDisposable
    {
        private readonly Process process;
        private readonly DeviceType type;
        private readonly string version;

        public DeviceStandIn() : this(DeviceType.BI884Mini, "10.3")
        {
        }

        internal DeviceStandIn(DeviceType type, string version)
        {
            this.type = type;
            this.version = version;
            State = Path.Combine(Path.GetTempPath(), "vallatia-device-" + Guid.NewGuid().ToString("N"));
            Port = FreePort();
            var exe = Path.Combine(Path.GetDirectoryName(typeof(DeviceStandIn).Assembly.Location), "Device.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --state \"{State}\" --tcp {Port} --type {type.ToServerString()} --version {version}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            if (process.StandardOutput.ReadLine() != "ready")
            {
                process.Kill();
                throw new InvalidOperationException("The device stand-in did not start.");
            }
            // Its log of the messages it answers is read and dropped, so the pipe never fills.
            new Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        public string State { get; }

        public int Port { get; }

        /// <summary>
        /// The key on the tool: its type byte, then its data.
        /// </summary>
        public byte[] Key
        {
            get => File.ReadAllBytes(Path.Combine(State, "key.bin"));
            set => File.WriteAllBytes(Path.Combine(State, "key.bin"), value);
        }

        public ToolInfoWithConnection Tool() =>
            new ToolInfoWithConnection(type, version, ConnectionType.Usb, Connect(), "12345678901", "0A1B2C3D", default(BluetoothAddress), null);

        public IConnection Connect() => new TcpConnection(Port);

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(State, true);
        }
    }

    /// <summary>
    /// A connection to a TCP port, as the Bluetooth connection reaches the device stand-in; reads
    /// wait until data comes, so only the connection's own timeout ends a roundtrip.
    /// </summary>
    public sealed class TcpConnection : BufferedConnection
    {
        private readonly int port;
        private TcpClient client;

        public TcpConnection(int port)
        {
            this.port = port;
        }

        public override string Port => "tcp:" + port;

        protected override bool IsOpen => client != null;

        public override CancellableFallible<Unit> Close()
        {
            client?.Close();
            return Unit.Instance;
        }

        protected override CancellableFallible<Unit> Open()
        {
            client = new TcpClient("127.0.0.1", port);
            return Unit.Instance;
        }

        protected override CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout) =>
            CheckOpen().Select(_ => client.GetStream().Read(buffer, offset, count));

        protected override CancellableFallible<Unit> Write(byte[] buffer, int offset, int count, int timeout) =>
            CheckOpen().Select(_ =>
            {
                client.GetStream().Write(buffer, offset, count);
                return Unit.Instance;
            });
    }
}
