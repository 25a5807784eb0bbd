/*
 * Finds nearby Bluetooth Classic devices and turns those whose names identify a tool into
 * LazyToolInfo entries. Enumerate checks that a radio exists, awaits
 * GetDevicesWithCancellationAsync for the scan, logs what it found and yields one entry per
 * recognised device built by GetToolInfo. GetBluetoothByAddress uses GetToolInfo for a single
 * address. Enumerating never connects; each entry holds a lazy connection that pairs and connects
 * only when first requested.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.ADT;
using BluetoothAddress = VALLATIA.Portable.Application.BluetoothAddress;

namespace VALLATIA.PC.Enumerator
{
    public static class Bluetooth
    {

        public static IAsyncEnumerable<LazyToolInfo> Enumerate(CancellationToken? token = null)
        {
            return new YieldAsyncEnumerable<LazyToolInfo>(async consumer =>
                {
                    try
                    {
                        if (!BluetoothRadio.AllRadios.Any())
                            return;
                        var devices = await GetDevicesWithCancellationAsync(token);
                        var result = string.Join(", ", devices.Select(d => $"{d.DeviceName} {d.DeviceAddress}"));
                        // An empty device list joins to an empty string, so the log shows "none"
                        // instead.
                        if (result.Length == 0)
                            result = "none";
                        Logger.D(LogTag.Serial, $"Discovered Bluetooth devices: {result}");
                        // Devices whose names yield no device type or serial map to null and are
                        // dropped here.
                        var infos = devices.Select(device => new { device, info = GetToolInfo(device) })
                            .Where(a => a.info != null)
                            .Select(a => a.info);
                        // The query is lazy, so the token is checked as each entry is produced,
                        // and once cancellation is requested the sequence stops without an
                        // exception.
                        await consumer.YieldAllAsync(infos.TakeWhile(info => token?.IsCancellationRequested != true));
                    }
                    catch (PlatformNotSupportedException)
                    {
                    }
                });
        }

        public static LazyToolInfo GetBluetoothByAddress(BluetoothAddress address)
        {
            // address.Value is read as little-endian bytes to build the device info, and the
            // result is null unless that device's name identifies a tool.
            return GetToolInfo(new BluetoothDeviceInfo(InTheHand.Net.BluetoothAddress.CreateFromLittleEndian(address.Value)));
        }

        private static async Task<BluetoothDeviceInfo[]> GetDevicesWithCancellationAsync(CancellationToken? token)
        {
            // The token only keeps the scan from starting and does not interrupt
            // DiscoverDevicesInRange once it runs. Null marks a platform without Bluetooth
            // support.
            Task<BluetoothDeviceInfo[]> bluetoothScan = Task.Run(() =>
                {
                    try
                    {
                        using (BluetoothClient client = new BluetoothClient())
                            return client.DiscoverDevicesInRange();
                    }
                    catch (PlatformNotSupportedException)
                    {
                        return null;
                    }
                },
                token ?? CancellationToken.None);
            TaskCompletionSource<BluetoothDeviceInfo[]> cancellation = new TaskCompletionSource<BluetoothDeviceInfo[]>();
            // When the token fires, this side completes with an empty array, so the method returns
            // at once while any scan keeps running in the background.
            token?.Register(() => cancellation.SetResult(new BluetoothDeviceInfo[0]));
            Task<BluetoothDeviceInfo[]> result = await Task.WhenAny(bluetoothScan, cancellation.Task);
            BluetoothDeviceInfo[] resultInfos = await result;
            if (resultInfos != null)
                return resultInfos;
            // A null result means the platform is unsupported. The method then waits 10000
            // milliseconds before returning an empty array, and a token that fires during the wait
            // ends it with a cancellation exception.
            await Task.Delay(10000, token ?? CancellationToken.None);
            return new BluetoothDeviceInfo[0];
        }

        private static LazyToolInfo GetToolInfo(BluetoothDeviceInfo arg)
        {
            if (arg == null)
                throw new ArgumentNullException(nameof(arg));
            var name = arg.DeviceName;
            DeviceType type;
            if (!VALLATIA.Portable.Bluetooth.TryGetDeviceType(name, out type))
                return null;
            string serial;
            if (!VALLATIA.Portable.Bluetooth.TryGetSerial(name, out serial))
                return null;

            LazyAsync<Fallible<IConnection>> connection = new LazyAsync<Fallible<IConnection>>(async () =>
            {
                // Pairing with a fixed PIN happens only for unauthenticated devices, on a thread
                // pool thread, and only when the lazy connection is first evaluated.
                if (!arg.Authenticated)
                    await Task.Run(() => BluetoothSecurity.PairRequest(arg.DeviceAddress, "0000"));
                return ((IConnection)new BluetoothConnection(arg.DeviceAddress)).Success();
            });
            var address = arg.DeviceAddress.ToByteArrayBigEndian();
            return new LazyToolInfo(ConnectionType.BluetoothClassic, connection, type, serial, arg.Authenticated, new BluetoothAddress(address));
        }
    }
}
