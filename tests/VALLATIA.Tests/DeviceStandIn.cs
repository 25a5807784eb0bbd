using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Tests
{
    /// <summary>
    /// Runs the device stand-in (stubs/Device) on a free loopback port with its own state folder.
    /// </summary>
    public sealed class DeviceStandIn : IDisposable
    {
        private readonly Process process;

        public DeviceStandIn()
        {
            State = Path.Combine(Path.GetTempPath(), "vallatia-device-" + Guid.NewGuid().ToString("N"));
            Port = FreePort();
            var exe = Path.Combine(Path.GetDirectoryName(typeof(DeviceStandIn).Assembly.Location), "Device.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --state \"{State}\" --tcp {Port}")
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
