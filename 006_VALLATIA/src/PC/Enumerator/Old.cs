/*
 * Finds attached devices for one USB vendor and product pair and turns each one into a
 * LazyToolInfo. AttachedInquirer just asks the USB helper whether a matching port is connected.
 * Enumerate walks the Windows registry's USB enumeration tree and follows each matching
 * component's container ID through the Storage helpers to a drive letter and disk label. It then
 * reads serial numbers from that drive's root. The two methods share only the regex field and need
 * no call order.
 */
namespace VALLATIA.PC.Enumerator {
    using System;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using VALLATIA.Portable.ADT.Maybe;
    using VALLATIA.Portable.Extensions.Async;
    using VALLATIA.Portable.Log;
    using VALLATIA.Portable.Model;
    using Microsoft.Win32;
    /// <summary>
    /// Stateless static class: the only shared state is the read-only OldRegex.
    /// </summary>
    public static class Old {
        /// <summary>
        /// Matches registry device key names that begin with VID_FFFF, then any one character, then
        /// PID_0002, ignoring case. The ^ anchor fixes only the start, so any text after PID_0002
        /// still matches. These are the same identifiers AttachedInquirer passes as "FFFF" and
        /// "0002".
        /// </summary>
        private static readonly Regex OldRegex = new Regex("^VID_FFFF.PID_0002", RegexOptions.IgnoreCase);
        /// <summary>
        /// Returns true as soon as USB.EnumerateConnectedUSBPorts yields one entry for this vendor
        /// and product pair. Any stops enumerating there, so later ports are never visited. This
        /// check does not use the registry chain in Enumerate.
        /// </summary>
        public static bool AttachedInquirer() {
            return USB
                    .EnumerateConnectedUSBPorts("FFFF", "0002").Any();
        }

        /// <summary>
        /// Produces one LazyToolInfo per matching drive. Each Where step drops a candidate silently
        /// instead of failing, so a missing subkey, a missing ContainerID, a wrong label or a blank
        /// serial just yields fewer results.
        /// </summary>
        public static IAsyncEnumerable<LazyToolInfo> Enumerate() {
            // The body runs as YieldAsyncEnumerable's producer delegate, so the whole registry
            // query is built and handed to the consumer in a single YieldAllAsync call.
            return new YieldAsyncEnumerable<LazyToolInfo>(async consumer => {
                    // For each device key matching OldRegex, every component subkey is opened and
                    // its ContainerID is read. A non-string value becomes null through the as
                    // cast, is logged by Logger.Trace at Debug level, and is then dropped, since
                    // Trace's result becomes the ID. The ID fans out through FindStorageId,
                    // FindDiskName and GetDiskLabel, and each step may yield several values or
                    // none. Only the exact, case-sensitive label Disk884 passes. The disk name is
                    // used as a drive letter, so E becomes the root E:\. A blank serial drops the
                    // drive, while the hardware serial is passed on unchecked.
                    await consumer.YieldAllAsync(
                        Registry.LocalMachine
                                .OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB")
                                .ToMaybe()
                                .SelectMany(
                                    devices => devices.GetSubKeyNames(),
                                    (devices, deviceNameKey) => new {
                                            devices,
                                            deviceNameKey
                                    }
                                )
                                .Where(a => OldRegex.Match(a.deviceNameKey).Success)
                                .Select(a => new {
                                        a.devices,
                                        a.deviceNameKey,
                                        device = a.devices.OpenSubKey(a.deviceNameKey)
                                })
                                .Where(a => a.device != null)
                                .SelectMany(
                                    a => a.device.GetSubKeyNames(),
                                    (a, componentName) => new {
                                            a.device,
                                            a.deviceNameKey,
                                            componentName
                                    })
                                .Select(a => new {
                                        a.device,
                                        a.deviceNameKey,
                                        a.componentName,
                                        component = a.device.OpenSubKey(a.componentName)
                                })
                                .Where(a => a.component != null)
                                .Select(a => new {
                                        a.component,
                                        a.componentName,
                                        a.deviceNameKey,
                                        a.device,
                                        containerId = Logger.Trace(a.component.GetValue("ContainerID") as string, "ContainerID", LogLevel.Debug)
                                })
                                .Where(a => a.containerId != null)
                                .SelectMany(
                                    a => Storage.FindStorageId(a.containerId),
                                    (a, storageId) => new {
                                            a.component,
                                            a.componentName,
                                            a.deviceNameKey,
                                            a.device,
                                            a.containerId,
                                            storageId
                                    })
                                .SelectMany(
                                    a => Storage.FindDiskName(a.storageId),
                                    (a, diskName) => new {
                                            a.component,
                                            a.componentName,
                                            a.deviceNameKey,
                                            a.device,
                                            a.containerId,
                                            a.storageId,
                                            diskName
                                    })
                                .SelectMany(
                                    a => Storage.GetDiskLabel(a.diskName),
                                    (a, diskLabel) => new {
                                            a.component,
                                            a.componentName,
                                            a.deviceNameKey,
                                            a.device,
                                            a.containerId,
                                            a.storageId,
                                            a.diskName,
                                            diskLabel
                                    })
                                .Where(a => a.diskLabel == "Disk884")
                                .Select(a => new {
                                        a.component,
                                        a.componentName,
                                        a.deviceNameKey,
                                        a.device,
                                        a.containerId,
                                        a.storageId,
                                        a.diskName,
                                        a.diskLabel,
                                        root = new DirectoryInfo(a.diskName + @":\")
                                })
                                .Select(a => new {
                                        a.component,
                                        a.componentName,
                                        a.deviceNameKey,
                                        a.device,
                                        a.containerId,
                                        a.storageId,
                                        a.diskName,
                                        a.diskLabel,
                                        a.root,
                                        serial = Storage.GetSerialNumber(a.root)
                                })
                                .Where(a => !string.IsNullOrWhiteSpace(a.serial))
                                .Select(a => new {
                                        a.component,
                                        a.componentName,
                                        a.deviceNameKey,
                                        a.device,
                                        a.containerId,
                                        a.storageId,
                                        a.diskName,
                                        a.diskLabel,
                                        a.root,
                                        a.serial,
                                        hardwareSerial = Storage.GetHardwareSerialNumber(a.root)
                                })
                                .Select(a => new LazyToolInfo(a.serial, a.hardwareSerial, a.diskName))
                                .ToAsyncEnumerable());
            });
        }
    }
}
