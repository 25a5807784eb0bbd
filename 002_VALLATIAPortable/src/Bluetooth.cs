/*
 * Reads a device type and an 11-digit serial from a Bluetooth device name. Both methods follow the
 * Try pattern and return false, with a fallback out value, when the name does not fit.
 */
using System;
using System.Text.RegularExpressions;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Portable
{
	public static class Bluetooth
	{
		public static bool TryGetDeviceType(string name, out DeviceType deviceType)
		{
			deviceType = DeviceType.BI884Mini;
			var lower = name?.ToLowerInvariant();
			// A null name makes this expression null, and ?? turns that into true, so null names
			// and names without "mini" both return false.
			if (!lower?.Contains("mini") ?? true) return false;
			if (lower.Contains("hc")) deviceType = DeviceType.BI884MiniHC;
			return true;
		}
		
		public static bool TryGetSerial(string name, out string serial)
		{
			serial = "?";
			if (string.IsNullOrWhiteSpace(name)) return false;

			var match = SerialRegex.Match(name);
			if (match?.Value == null) return false;

			serial = match.Value;
			// The first run of eleven consecutive digits is taken, and the return value says
			// whether such a run was found.
			return match.Success;
		}

		private static readonly Regex SerialRegex = new Regex("[0-9]{11}");
	}
}
