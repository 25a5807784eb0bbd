/*
 * Holds a fixed record of a preferred device: its type, serial, Bluetooth address and an optional
 * firmware popup time, all set once by the constructor.
 */
using System;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Portable.Model
{
    public sealed class PreferredDevice
    {
        public DeviceType DeviceType { get; }

        public string Serial { get; }

        public BluetoothAddress Address { get; }

        /// <summary>
        /// Nullable, so a device can be stored with no popup time.
        /// </summary>
        public DateTime? FirmwarePopupTime { get; }

        public PreferredDevice(DeviceType deviceType, string serial, BluetoothAddress address, DateTime? firmwarePopupTime)
        {
            DeviceType = deviceType;
            Serial = serial;
            Address = address;
            FirmwarePopupTime = firmwarePopupTime;
        }
    }
}
