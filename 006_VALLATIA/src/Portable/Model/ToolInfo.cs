using Newtonsoft.Json;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.POD;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Portable.Model
{
    /// <summary>
    /// What a tool told about itself: its model and firmware version, its serial and hardware
    /// id, and how it is connected.
    /// </summary>
    public class ToolInfo : IToolInfo
    {
        public ToolInfo(DeviceType deviceType, string version, ConnectionType connectionType, string serial, string hwid, BluetoothAddress address)
        {
            Type = deviceType;
            Version = version;
            ConnectionType = connectionType;
            Serial = serial;
            Hwid = hwid;
            BluetoothAddress = address;
        }

        [JsonConverter(typeof(DeviceTypeJsonConverter))]
        public DeviceType Type { get; }

        public string Version { get; }

        [JsonConverter(typeof(ConnectionTypeJsonConverter))]
        public ConnectionType ConnectionType { get; }

        public string Serial { get; }

        public string Hwid { get; }

        public BluetoothAddress BluetoothAddress { get; }

        public override string ToString() => $"{Type} {Serial}, version {Version}, hardware {Hwid}, {ConnectionType} {BluetoothAddress}";
    }
}
