/*
 * Windows helpers: one builds a readable OS name from the registry, and one fetches the user-agent
 * string from urlmon.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using VALLATIA.Portable.ADT.Maybe;
using Microsoft.Win32;

namespace VALLATIA.PC {
	// ReSharper disable once UnusedType.Global
	public static class NativeMethods {
		#region Properties

		public static string FriendlyOSName {
			get {
				const string path = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
				// HKLM_GetString returns an empty string for a missing key or a non-string value,
				// and returns the exception message if the registry read throws.
				var osname = HKLM_GetString(path, "ProductName");
				var csdversion = HKLM_GetString(path, "CSDVersion");

				// With no ProductName, only the service-pack text is returned, or an empty string.
				if (string.IsNullOrEmpty(osname))
					return csdversion ?? string.Empty;

				var retval = new StringBuilder();
				// For example, a ProductName of "Windows 7" with CSDVersion "Service Pack 1"
				// becomes "Microsoft Windows 7 Service Pack 1".
				if (!osname.StartsWith("Microsoft", StringComparison.Ordinal))
					retval.Append("Microsoft ");
				retval.Append(osname);
				if (!string.IsNullOrEmpty(csdversion))
					retval.Append(' ').Append(csdversion);

				return retval.ToString();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The length is passed in as the buffer capacity; any non-zero result, or a system
		/// without urlmon, yields an empty string.
		/// </summary>
		public static string GetUserAgent() {
			uint length = 1024u;

			var buffer = new StringBuilder((int)length);

			try {
				if (ObtainUserAgentString(0, buffer, ref length) != 0)
					return string.Empty;
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) {
				return string.Empty;
			}

			return buffer.ToString();
		}

		[DllImport("urlmon.dll", EntryPoint = "ObtainUserAgentString", ExactSpelling = true, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
		[SuppressUnmanagedCodeSecurity]
		[SecurityCritical] // for Code Access Security for .NET Framework 4.0
		private static extern int ObtainUserAgentString(int option, StringBuilder buffer, ref uint length);

		private static string HKLM_GetString(string path, string key) {
			try {
				// The Maybe chain ends empty if OpenSubKey returns null or the value is not a
				// string, and OrElse turns that into an empty string.
				var retval = from rk in Registry.LocalMachine.OpenSubKey(path).ToMaybe()
							 from x in rk.GetValue(key).MaybeAs<string>()
							 select x;

				return retval.OrElse(() => string.Empty);
			}
			catch (Exception fubar) {
				return fubar.Message;
			}
		}

		#endregion
	}
}
