using System;

namespace IT.Branolio.Cloningtool.Lib
{
	/// <summary>
	/// <para>Represents event arguments for the IUSBDisconnectedListener.OnUsbDisconnected callback.</para>
	/// </summary>
	public class USBDisconnectedEventArgs : EventArgs {
		/// <summary>
		/// Holds the disconnected device as received from the listener callback. It may be null.
		/// </summary>
		private USBConnectedDevice p0;
		public USBDisconnectedEventArgs (USBConnectedDevice p0)
		{
			this.p0 = p0;
		}
		public USBConnectedDevice P0 {
			get {
				return this.p0;
			}
		}
	}
}
