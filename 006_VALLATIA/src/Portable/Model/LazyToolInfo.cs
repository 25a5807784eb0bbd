using System;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Portable.Model
{
    /// <summary>
    /// A tool an enumerator found. Its connection is made, and its identity (PT → HT for the
    /// model and version, PC → HC for the serial and hardware id) asked, only when first needed.
    /// Two finds of one tool (same model and serial) are equal.
    /// </summary>
    public sealed class LazyToolInfo : IEquatable<LazyToolInfo>
    {
        private readonly LazyAsync<CancellableFallible<HT>> type;
        private readonly LazyAsync<CancellableFallible<HC>> code;

        /// <summary>
        /// A tool reached through a connection made on demand, whose model and serial are known
        /// from its name.
        /// </summary>
        public LazyToolInfo(ConnectionType connectionType, LazyAsync<CancellableFallible<IConnection>> connection, DeviceType deviceType,
            string serial, bool paired, BluetoothAddress address)
            : this(connectionType, connection, deviceType, serial, paired, address, Ask(connection, EmptyMessage.PT), Ask(connection, EmptyMessage.PC))
        {
        }

        /// <summary>
        /// An old tool, found by its disk: no connection, the serials read from the disk.
        /// </summary>
        public LazyToolInfo(string serial, string hardwareSerial, string diskName)
        {
            ConnectionType = ConnectionType.Usb;
            DeviceType = DeviceType.BI884;
            Serial = serial;
            HardwareSerial = hardwareSerial;
            DiskName = diskName;
            Paired = true;
            IsOld884 = true;
        }

        private LazyToolInfo(ConnectionType connectionType, LazyAsync<CancellableFallible<IConnection>> connection, DeviceType deviceType,
            string serial, bool paired, BluetoothAddress address, LazyAsync<CancellableFallible<HT>> type, LazyAsync<CancellableFallible<HC>> code)
        {
            ConnectionType = connectionType;
            Connection = connection;
            DeviceType = deviceType;
            Serial = serial;
            Paired = paired;
            BluetoothAddress = address;
            this.type = type;
            this.code = code;
            HardwareSerial = new LazyAsync<string>(async () => (await code).OrDefault()?.HardwareSerial);
        }

        /// <summary>
        /// Asks an open connection for the tool's identity; null when the tool does not answer.
        /// </summary>
        public static async Task<LazyToolInfo> CreateAsync(ConnectionType connectionType, IConnection connection, BluetoothAddress? address)
        {
            var type = await connection.RoundtripAsync(EmptyMessage.PT);
            var code = await connection.RoundtripAsync(EmptyMessage.PC);
            if (!(type is Success<HT> ht) || ht.Value.DeviceType == null || !(code is Success<HC> hc))
                return null;
            return new LazyToolInfo(connectionType, new Success<IConnection>(connection), ht.Value.DeviceType.Value, hc.Value.Serial, true,
                address ?? default(BluetoothAddress), type, code);
        }

        public LazyAsync<CancellableFallible<IConnection>> Connection { get; }

        public ConnectionType ConnectionType { get; }

        public DeviceType DeviceType { get; }

        public string Serial { get; }

        public LazyAsync<string> HardwareSerial { get; }

        public bool Paired { get; }

        public bool IsOld884 { get; }

        public BluetoothAddress BluetoothAddress { get; }

        public string DiskName { get; }

        /// <summary>
        /// Null when the tool has no disk.
        /// </summary>
        public string RootPath => DiskName != null ? DiskName + ":\\" : null;

        /// <summary>
        /// Connects and reads the identity; an old tool gives what its disk told.
        /// </summary>
        public AsyncFlow<ToolInfoWithConnection> ToToolInfoAsync()
        {
            async Task<CancellableFallible<ToolInfoWithConnection>> Read()
            {
                if (Connection == null)
                    return new ToolInfoWithConnection(DeviceType, null, ConnectionType, null, Serial, await HardwareSerial, BluetoothAddress, DiskName);
                var connection = await Connection;
                var ht = await type;
                var hc = await code;
                return from c in connection
                       from t in ht
                       from h in hc
                       select new ToolInfoWithConnection(t.DeviceType ?? DeviceType, t.Version, ConnectionType, c, h.Serial, h.HardwareSerial, BluetoothAddress, DiskName);
            }

            return Read();
        }

        public override string ToString() => $"{DeviceType} {Serial} ({ConnectionType})";

        public bool Equals(LazyToolInfo other) => other != null && DeviceType.Equals(other.DeviceType) && Serial == other.Serial;

        public override bool Equals(object obj) => Equals(obj as LazyToolInfo);

        public override int GetHashCode() => DeviceType.GetHashCode() ^ (Serial?.GetHashCode() ?? 0);

        private static LazyAsync<CancellableFallible<T>> Ask<T>(LazyAsync<CancellableFallible<IConnection>> connection, IRoundtripMessage<T> message)
            where T : class, IMessage =>
            new LazyAsync<CancellableFallible<T>>(async () =>
            {
                var opened = await connection;
                return opened is Success<IConnection> ok ? await ok.Value.RoundtripAsync(message) : ((NonSuccess<IConnection>)opened).Cast<T>();
            });
    }
}
