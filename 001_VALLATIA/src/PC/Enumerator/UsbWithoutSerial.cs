/*
 * Finds tools attached as USB storage drives rather than serial ports. A drive is kept only if its
 * volume label maps to a known device type and both a serial number and a hardware serial number
 * can be read from its root. Each kept drive becomes a USB ToolInfo with its other fields left
 * blank. The query is lazy, so drives are read only when the result is enumerated.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using VALLATIA.Portable.Framework.Tools;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.SerialDomains.Helper;

namespace VALLATIA.PC.Enumerator
{
    public static class UsbWithoutSerial
    {
        public static IEnumerable<ToolInfo> Enumerate()
        {
            // Each step wraps the previous one, so e.e.e.e.deviceType reaches four levels back.
            // For example, a drive labelled Mini_884 with both serials readable yields a BI884Mini
            // tool.
            return DriveInfo.GetDrives().Select(drive => new {drive, diskLabel = TryGetDiskLabel(drive)}).Select(e => new { e, diskName = e.drive.Name }).Select(e => new { e, deviceType = GetDeviceType(e.e.diskLabel) })
				.Where(e => e.deviceType.HasValue).Select(e => new { e, root = new DirectoryInfo(e.e.diskName) })
                .Select(e => new {e, serial = Storage.GetSerialNumber(e.root)}).Where(e => !string.IsNullOrWhiteSpace(e.serial))
                .Select(e => new {e, hardwareSerial = Storage.GetHardwareSerialNumber(e.e.root)}).Where(e => !string.IsNullOrWhiteSpace(e.hardwareSerial))
                .Select(e => new ToolInfo(e.e.e.e.deviceType.Value, "", ConnectionType.USB, null, e.e.serial, e.hardwareSerial, ""));
        }

	    private static DeviceType? GetDeviceType(string diskLabel)
	    {
			// The match is exact and case-sensitive. Any other label, including null, gives null
			// and drops the drive.
			switch (diskLabel)
			{
				case "Disk884":
					return DeviceType.BI884;
				case "Mini_884":
					return DeviceType.BI884Mini;
			}
			return null;
		}
        private static string TryGetDiskLabel(DriveInfo drive)
        {
            // VolumeLabel can throw for a drive that is not ready. Any exception becomes null
            // here, and GetDeviceType rejects it.
            try
            {
                return drive.VolumeLabel;
            }
            catch
            {
                
            }
            return null;
        }
    }
}
