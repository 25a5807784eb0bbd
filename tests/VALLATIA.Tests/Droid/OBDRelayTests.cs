using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using Android.OS;
using VALLATIA.Droid.Controller;
using Xunit;

namespace VALLATIA.Tests.Droid
{
    /// <summary>
    /// The OBD relay as the app runs it: the bound OBD service, a USB attach reaching the app's
    /// receiver, and a relay stand-in listening on 127.0.0.1. The OBD device is a pty made by
    /// socat whose other end is a socket of the test; the process runs with the pty shim of
    /// stubs/Device preloaded (as .ci/run starts it), which Mono's SerialPort needs on a pty.
    /// The Android stand-in is one device for the process, so its tests do not run side by side.
    /// </summary>
    [Collection("Android")]
    public sealed class OBDRelayTests
    {
        [Fact]
        public void AnAttachedDeviceIsRelayedBothWaysUntilItIsDetached()
        {
            var relay = Listen();
            var deviceEnd = Listen();
            var relayPort = ((IPEndPoint)relay.LocalEndpoint).Port.ToString();
            Environment.SetEnvironmentVariable("VALLATIA_RELAY_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("VALLATIA_RELAY_TCP_PORTS", relayPort);
            Environment.SetEnvironmentVariable("VALLATIA_RELAY_WS_PORTS", relayPort);
            var pty = Path.Combine(Path.GetTempPath(), "obd-" + Guid.NewGuid().ToString("N"));
            var connection = new Connection();
            using (var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={pty} tcp:127.0.0.1:{((IPEndPoint)deviceEnd.LocalEndpoint).Port}") { UseShellExecute = false }))
            using (var device = Accept(deviceEnd))
            {
                try
                {
                    Application.Context.BindService(new Intent(Application.Context, typeof(OBDService)), connection, Bind.AutoCreate);
                    var usb = new UsbDevice(pty, 0x0403, 0x6001);
                    Broadcast(UsbManager.ActionUsbDeviceAttached, usb);

                    // The scan tries the TCP port, then the WebSockets port, then opens the link.
                    Accept(relay).Dispose();
                    Accept(relay).Dispose();
                    using (var link = Accept(relay))
                    {
                        Send(device, "ATZ\r");
                        Assert.Equal("ATZ\r", Receive(link, 4));

                        // Longer than the scan's time limit: an idle relay stays up.
                        Thread.Sleep(2500);
                        Send(link, "ELM327 v1.5\r");
                        Assert.Equal("ELM327 v1.5\r", Receive(device, 12));

                        Broadcast(UsbManager.ActionUsbDeviceDetached, usb);
                        Assert.Equal(0, link.GetStream().Read(new byte[1], 0, 1));
                    }
                    Thread.Sleep(500);
                    Assert.False(connection.FatalError, "a detach stopped the connector");
                }
                finally
                {
                    Application.Context.UnbindService(connection);
                    socat.Kill();
                    relay.Stop();
                    deviceEnd.Stop();
                }
            }
        }

        private static TcpListener Listen()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        private static TcpClient Accept(TcpListener listener)
        {
            var accept = listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(10000), "no connection came");
            accept.Result.ReceiveTimeout = 10000;
            return accept.Result;
        }

        private static void Broadcast(string action, UsbDevice device) =>
            Application.Context.SendBroadcast(new Intent(action).PutExtra(UsbManager.ExtraDevice, device));

        private static void Send(TcpClient client, string text) => client.GetStream().Write(Encoding.ASCII.GetBytes(text), 0, text.Length);

        private static string Receive(TcpClient client, int count)
        {
            var buffer = new byte[count];
            for (var n = 0; n < count;)
            {
                var read = client.GetStream().Read(buffer, n, count - n);
                Assert.True(read > 0, "the other side closed");
                n += read;
            }
            return Encoding.ASCII.GetString(buffer);
        }

        private sealed class Connection : Java.Lang.Object, IServiceConnection
        {
            public bool FatalError { get; private set; }

            public void OnServiceConnected(ComponentName name, IBinder service) => ((OBDBinder)service).FatalError += (sender, e) => FatalError = true;

            public void OnServiceDisconnected(ComponentName name)
            {
            }
        }
    }
}
