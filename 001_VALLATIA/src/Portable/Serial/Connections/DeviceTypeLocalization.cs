/*
 * Maps the four ConnectionType values to lowercase server strings and back. The two switches must
 * stay in step so that each value survives a round trip.
 */
using System;

namespace VALLATIA.Portable.Serial.Connections
{
    public static class DeviceTypeLocalization
    {
        public static string ToServerString(this ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Usb:
                    return "usb";
                case ConnectionType.UsbOtg:
                    return "usb-otg";
                case ConnectionType.BluetoothClassic:
                    return "btc";
                case ConnectionType.BluetoothLowEnergy:
                    return "ble";
                default:
                    // Any other enum value, such as a cast integer with no name, throws.
                    throw new ArgumentOutOfRangeException(nameof(connectionType), connectionType, null);
            }
        }

        public static ConnectionType ConnectionTypeFromServerString(this string connectionType)
        {
            switch (connectionType)
            {
                case "usb":
                    return ConnectionType.Usb;
                case "usb-otg":
                    return ConnectionType.UsbOtg;
                case "btc":
                    return ConnectionType.BluetoothClassic;
                case "ble":
                    return ConnectionType.BluetoothLowEnergy;
                default:
                    // Matching is exact and case-sensitive, so "USB" or null lands here and throws
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException(nameof(connectionType));
            }
        }
    }
}
