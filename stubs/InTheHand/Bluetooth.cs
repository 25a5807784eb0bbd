// Stand-in for 32feet.NET (InTheHand.Net.Bluetooth): no radio unless VALLATIA_BT_DEVICE names one paired device reached over TCP.
//
// VALLATIA_BT_DEVICE=<address>@<host>:<port>/<name>
//   e.g. 00112233AABB@127.0.0.1:7000/BI884 Mini 12345678901
// With it set there is one radio and one paired device with that address (12 hex digits, ':' allowed) and
// name; BluetoothClient.Connect to that address opens a TCP connection to host:port (the device stand-in
// listens there) and GetStream returns its NetworkStream. Unset, there is no radio and discovery finds nothing.
using System;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace InTheHand.Net
{
    /// <summary>
    /// A 48-bit Bluetooth device address.
    /// </summary>
    public sealed class BluetoothAddress : IEquatable<BluetoothAddress>
    {
        private readonly ulong value;

        private BluetoothAddress(ulong value)
        {
            this.value = value & 0xFFFFFFFFFFFFUL;
        }

        /// <summary>
        /// From the address bytes, least significant first.
        /// </summary>
        public static BluetoothAddress CreateFromLittleEndian(byte[] address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));
            ulong value = 0;
            for (int i = Math.Min(address.Length, 6) - 1; i >= 0; i--)
                value = (value << 8) | address[i];
            return new BluetoothAddress(value);
        }

        /// <summary>
        /// From 12 hex digits, most significant first, with or without ':' separators.
        /// </summary>
        public static BluetoothAddress Parse(string address)
        {
            return new BluetoothAddress(ulong.Parse(address.Replace(":", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        public byte[] ToByteArrayLittleEndian()
        {
            return Enumerable.Range(0, 6).Select(i => (byte)(value >> (8 * i))).ToArray();
        }

        public byte[] ToByteArrayBigEndian()
        {
            return ToByteArrayLittleEndian().Reverse().ToArray();
        }

        public bool Equals(BluetoothAddress other) => other != null && other.value == value;

        public override bool Equals(object obj) => Equals(obj as BluetoothAddress);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString("X12", CultureInfo.InvariantCulture);
    }
}

namespace InTheHand.Net.Bluetooth
{
    public sealed class BluetoothRadio
    {
        private BluetoothRadio()
        {
        }

        /// <summary>
        /// One radio when a device is configured, else none.
        /// </summary>
        public static BluetoothRadio[] AllRadios => ConfiguredDevice.Current == null ? new BluetoothRadio[0] : new[] { new BluetoothRadio() };
    }

    public static class BluetoothService
    {
        /// <summary>
        /// The Serial Port Profile service class.
        /// </summary>
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }

    public static class BluetoothSecurity
    {
        /// <summary>
        /// The configured device is paired already; no other device answers.
        /// </summary>
        public static bool PairRequest(BluetoothAddress device, string pin)
        {
            return device != null && device.Equals(ConfiguredDevice.Current?.Address);
        }
    }

    /// <summary>
    /// The device named by VALLATIA_BT_DEVICE, read at each use.
    /// </summary>
    internal sealed class ConfiguredDevice
    {
        public BluetoothAddress Address;
        public string Host;
        public int Port;
        public string Name;

        public static ConfiguredDevice Current
        {
            get
            {
                var text = Environment.GetEnvironmentVariable("VALLATIA_BT_DEVICE");
                if (string.IsNullOrWhiteSpace(text))
                    return null;
                var match = Regex.Match(text, @"^(?<address>[0-9A-Fa-f:]{12,17})@(?<host>[^:/]+):(?<port>\d+)(/(?<name>.*))?$");
                if (!match.Success)
                    throw new FormatException("VALLATIA_BT_DEVICE is not <address>@<host>:<port>/<name>: " + text);
                return new ConfiguredDevice
                {
                    Address = BluetoothAddress.Parse(match.Groups["address"].Value),
                    Host = match.Groups["host"].Value,
                    Port = int.Parse(match.Groups["port"].Value, CultureInfo.InvariantCulture),
                    Name = match.Groups["name"].Success ? match.Groups["name"].Value : null
                };
            }
        }
    }
}

namespace InTheHand.Net.Sockets
{
    public sealed class BluetoothDeviceInfo
    {
        public BluetoothDeviceInfo(BluetoothAddress address)
        {
            DeviceAddress = address ?? throw new ArgumentNullException(nameof(address));
            var device = ConfiguredDevice.Current;
            Authenticated = address.Equals(device?.Address);
            // An unknown device's name is its address, as when the name could not be read.
            DeviceName = Authenticated && device.Name != null ? device.Name : address.ToString();
        }

        public BluetoothAddress DeviceAddress { get; }

        public string DeviceName { get; }

        /// <summary>
        /// Whether the device is paired.
        /// </summary>
        public bool Authenticated { get; }
    }

    public sealed class BluetoothClient : IDisposable
    {
        private TcpClient tcp;

        /// <summary>
        /// Throws <see cref="PlatformNotSupportedException"/> when there is no radio.
        /// </summary>
        public BluetoothClient()
        {
            if (ConfiguredDevice.Current == null)
                throw new PlatformNotSupportedException("No Bluetooth radio.");
        }

        public bool Connected => tcp?.Connected ?? false;

        /// <summary>
        /// The devices in range: the configured one.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevicesInRange()
        {
            var device = ConfiguredDevice.Current;
            return device == null ? new BluetoothDeviceInfo[0] : new[] { new BluetoothDeviceInfo(device.Address) };
        }

        /// <summary>
        /// Connects to the configured device's TCP port; any other address or service is not reachable.
        /// </summary>
        public void Connect(BluetoothAddress address, Guid service)
        {
            var device = ConfiguredDevice.Current;
            if (device == null || !device.Address.Equals(address) || service != BluetoothService.SerialPort)
                throw new SocketException((int)SocketError.HostUnreachable);
            var client = new TcpClient();
            client.Connect(device.Host, device.Port);
            tcp = client;
        }

        public NetworkStream GetStream()
        {
            if (tcp == null)
                throw new InvalidOperationException("Not connected.");
            return tcp.GetStream();
        }

        public void Close()
        {
            tcp?.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
