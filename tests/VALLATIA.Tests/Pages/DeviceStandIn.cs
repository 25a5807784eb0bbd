using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Tests.Pages
{
    /// <summary>
    /// Runs stubs/Device on a loopback TCP port with a state folder of its own: the key on the tool
    /// is its key.bin, what it received is under uploads. The tool it makes talks to it over TCP.
    /// </summary>
    internal sealed class DeviceStandIn : IDisposable
    {
        private const string Serial = "12345678901";
        private readonly Process process;
        private readonly int port;
        private readonly DeviceType type;
        private readonly string version;

        public DeviceStandIn(DeviceType type, string version)
        {
            this.type = type;
            this.version = version;
            State = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(DeviceStandIn).Assembly.Location));
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "Device")))
                dir = dir.Parent ?? throw new InvalidOperationException("stubs/Device not found");
            var exe = Directory.GetFiles(Path.Combine(dir.FullName, "stubs", "Device", "bin"), "Device.exe", SearchOption.AllDirectories)[0];
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --state \"{State}\" --tcp {port} --type {type.ToServerString()} --serial {Serial} --version {version}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "ready")
            {
            }
        }

        public string State { get; }

        /// <summary>
        /// The key on the tool: its type byte, then its data.
        /// </summary>
        public byte[] Key
        {
            get => File.ReadAllBytes(Path.Combine(State, "key.bin"));
            set => File.WriteAllBytes(Path.Combine(State, "key.bin"), value);
        }

        public ToolInfoWithConnection Tool() =>
            new ToolInfoWithConnection(type, version, ConnectionType.Usb, Connect(), Serial, "0A1B2C3D", default(BluetoothAddress), null);

        public IConnection Connect() => new TcpConnection(port);

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
        }

        private sealed class TcpConnection : BufferedConnection
        {
            private readonly int port;
            private TcpClient client;

            public TcpConnection(int port) => this.port = port;

            public override string Port => "tcp:" + port;

            protected override bool IsOpen => client?.Connected == true;

            public override CancellableFallible<Unit> Close()
            {
                client?.Close();
                client = null;
                return Unit.Instance;
            }

            protected override CancellableFallible<Unit> Open()
            {
                client = new TcpClient();
                client.Connect(IPAddress.Loopback, port);
                return Unit.Instance;
            }

            protected override CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout) =>
                With(stream => stream.Read(buffer, offset, count), timeout);

            protected override CancellableFallible<Unit> Write(byte[] buffer, int offset, int count, int timeout) =>
                With(stream =>
                {
                    stream.Write(buffer, offset, count);
                    return Unit.Instance;
                }, timeout);

            private CancellableFallible<T> With<T>(Func<NetworkStream, T> use, int timeout)
            {
                try
                {
                    var stream = client.GetStream();
                    stream.ReadTimeout = stream.WriteTimeout = timeout;
                    return use(stream);
                }
                catch (IOException)
                {
                    return ErrorCode.IOError;
                }
            }
        }
    }
}
