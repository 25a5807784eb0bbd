using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using VALLATIA.Portable.ADT.Maybe;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.PC.SerialDomains.App;
using Microsoft.Win32;

namespace VALLATIA.PC.Enumerator
{
    /// <summary>
    /// Tools on USB serial ports. Each port is asked for the tool's identity through the serial
    /// domain; a port that does not answer holds no tool.
    /// </summary>
    public static class USB
    {
        /// <summary>
        /// Ports tried beside the USB ones found, comma-separated (e.g. a pty standing in for a
        /// tool); an environment variable.
        /// </summary>
        private const string PortsSetting = "VALLATIA_SERIAL_PORTS";

        /// <summary>
        /// Linux lists its USB devices here, each with its idVendor and idProduct; a serial
        /// interface holds its tty (ttyUSB*, or tty/ttyACM*).
        /// </summary>
        private const string SysUsbDevices = "/sys/bus/usb/devices";

        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static IAsyncEnumerable<LazyToolInfo> Enumerate(CancellationToken? token = null)
        {
            return new YieldAsyncEnumerable<LazyToolInfo>(async consumer =>
            {
                var ports = (IsWindows ? SerialPort.GetPortNames() : LinuxPorts().Select(p => p.port))
                    .Concat((Environment.GetEnvironmentVariable(PortsSetting) ?? string.Empty)
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()))
                    .Distinct();
                foreach (var port in ports)
                {
                    if (token?.IsCancellationRequested == true)
                        return;
                    var tool = await LazyToolInfo.CreateAsync(ConnectionType.Usb, new PCSerialPort(port), null);
                    if (tool != null)
                        await consumer.YieldAsync(tool);
                }
            });
        }

        /// <summary>
        /// The serial ports of the connected USB devices with this vendor and product id, four hex
        /// digits each (e.g. "FFFF", "0002").
        /// </summary>
        public static IEnumerable<string> EnumerateConnectedUSBPorts(string vid, string pid)
        {
            if (!IsWindows)
                return LinuxPorts()
                    .Where(p => string.Equals(p.vid, vid, StringComparison.OrdinalIgnoreCase) && string.Equals(p.pid, pid, StringComparison.OrdinalIgnoreCase))
                    .Select(p => p.port);
            // The registry keeps devices seen before too: only the ports present are connected.
            var present = SerialPort.GetPortNames();
            return Registry.LocalMachine.OpenSubKey($@"SYSTEM\CurrentControlSet\Enum\USB\VID_{vid}&PID_{pid}").ToMaybe()
                .SelectMany(device => device.GetSubKeyNames(), (device, instance) => device.OpenSubKey(instance + @"\Device Parameters"))
                .Where(parameters => parameters != null)
                .Select(parameters => parameters.GetValue("PortName") as string)
                .Where(port => port != null && present.Contains(port))
                .ToList();
        }

        private static IEnumerable<(string port, string vid, string pid)> LinuxPorts()
        {
            if (!Directory.Exists(SysUsbDevices))
                yield break;
            foreach (var device in Directory.GetDirectories(SysUsbDevices).Where(d => File.Exists(Path.Combine(d, "idVendor"))))
            {
                var vid = File.ReadAllText(Path.Combine(device, "idVendor")).Trim();
                var pid = File.ReadAllText(Path.Combine(device, "idProduct")).Trim();
                foreach (var serialInterface in Directory.GetDirectories(SysUsbDevices, Path.GetFileName(device) + ":*"))
                {
                    var acm = Path.Combine(serialInterface, "tty");
                    var ttys = Directory.GetDirectories(serialInterface, "ttyUSB*")
                        .Concat(Directory.Exists(acm) ? Directory.GetDirectories(acm) : new string[0]);
                    foreach (var tty in ttys)
                        yield return ("/dev/" + Path.GetFileName(tty), vid, pid);
                }
            }
        }
    }
}
