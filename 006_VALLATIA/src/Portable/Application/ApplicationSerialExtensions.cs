/*
 * Builds async sequences of candidate tools from the serial layer. EnumerateConnected picks which
 * transports are listed and in what order. EnumerateConnectedInfo resolves those entries into full
 * tool info. The two public EnumerateForReconnect overloads take a known tool or a preferred
 * device, and both pass its type, serial and Bluetooth address to one private worker that searches
 * USB and then Bluetooth.
 */
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;
using System;

namespace VALLATIA.Portable.Application
{
    public static class ApplicationSerialExtensions
    {
        /// <summary>
        /// Debug builds list only USB. Otherwise Bluetooth entries come first; when HasUsb is set,
        /// USB entries and then EnumerateOldConnected entries follow.
        /// </summary>
        public static IAsyncEnumerable<LazyToolInfo> EnumerateConnected(this IApplicationSerial serial)
        {
            if (VersionInfo.IsDebug)
            {
                return serial.EnumerateUSBConnected();
            }
            IAsyncEnumerable<LazyToolInfo> result = serial.EnumerateBluetoothConnected();
            return serial.HasUsb ? result.Concat(serial.EnumerateUSBConnected()).Concat(serial.EnumerateOldConnected()) : result;
        }

        public static IAsyncEnumerable<ToolInfoWithConnection> EnumerateConnectedInfo(this IApplicationSerial serial)
        {
            // Entries without a Connection are skipped before resolving. A resolved tool that is
            // null is filtered out, so the output holds only real ToolInfoWithConnection values.
            return serial.EnumerateConnected().Where(lazytool => lazytool.Connection != null)
                .SelectMany(lazytool => lazytool.ToToolInfoAsync().OrDefault(), (lazytool, tool) => new { lazytool, tool })
                .Where(a => a.tool != null).Select(a => a.tool);
        }
        /// <summary>
        /// Only tool is checked here; a null appSerial is rejected by the private overload.
        /// </summary>
        public static IAsyncEnumerable<LazyToolInfo> EnumerateForReconnect(this IApplicationSerial appSerial, ToolInfoWithConnection tool)
        {
            if (tool == null)
                throw new ArgumentNullException(nameof(tool));

            return EnumerateForReconnect(appSerial, tool.Type, tool.Serial, tool.BluetoothAddress);
        }

        public static IAsyncEnumerable<LazyToolInfo> EnumerateForReconnect(this IApplicationSerial appSerial, PreferredDevice preferredDevice)
        {
            if (appSerial == null)
                throw new ArgumentNullException(nameof(appSerial));

            return EnumerateForReconnect(appSerial, preferredDevice.DeviceType, preferredDevice.Serial, preferredDevice.Address);
        }

        /// <summary>
        /// Yields all USB matches first, then at most one Bluetooth entry. With no USB and a null
        /// address value, the sequence ends empty.
        /// </summary>
        private static IAsyncEnumerable<LazyToolInfo> EnumerateForReconnect(IApplicationSerial appSerial, DeviceType deviceType, string serial, BluetoothAddress bluetoothAddress)
        {
            if (appSerial == null)
                throw new ArgumentNullException(nameof(appSerial));

            return new YieldAsyncEnumerable<LazyToolInfo>(async consumer =>
            {
                if (appSerial.HasUsb)
                {
                    // A USB entry must match both the serial string and the device type. A tool of
                    // the same type with another serial is not yielded.
                    await consumer.YieldAllAsync(appSerial.EnumerateUSBConnected().Where(
                        i => i.Serial == serial && i.DeviceType == deviceType));
                }

                LazyToolInfo bluetooth = null;
                // A null address value means the lookup is skipped entirely.
                if (bluetoothAddress.Value != null)
                {
                    bluetooth = await appSerial.GetBluetoothByAddress(bluetoothAddress);
                }

                // The lookup may return null, in which case nothing is yielded.
                if (bluetooth != null)
                    await consumer.YieldAsync(bluetooth);
            });
        }

    }
}
