// Stand-in for the event args of the 004 binding's USBListener (the library behind it is not present), as the listener callbacks give them.
using System;
using System.Collections.Generic;

namespace IT.Branolio.Cloningtool.Lib
{
	public class USBConnectedEventArgs : EventArgs {
		public USBConnectedEventArgs (long p0, IReceiveSerialFromServerListener p1)
		{
			P0 = p0;
			P1 = p1;
		}
		public long P0 { get; }
		public IReceiveSerialFromServerListener P1 { get; }
	}

	public class SocketConnectedEventArgs : EventArgs {
		public SocketConnectedEventArgs (USBConnectedDevice p0, string p1, int p2)
		{
			P0 = p0;
			P1 = p1;
			P2 = p2;
		}
		public USBConnectedDevice P0 { get; }
		public string P1 { get; }
		public int P2 { get; }
	}

	public class SocketDisconnectedEventArgs : EventArgs {
		public SocketDisconnectedEventArgs (USBConnectedDevice p0)
		{
			P0 = p0;
		}
		public USBConnectedDevice P0 { get; }
	}

	public class ServiceStartedEventArgs : EventArgs {
		public ServiceStartedEventArgs (bool p0, IList<USBConnectedDevice> p1)
		{
			P0 = p0;
			P1 = p1;
		}
		public bool P0 { get; }
		public IList<USBConnectedDevice> P1 { get; }
	}

	public class ServiceStoppedEventArgs : EventArgs {
		public ServiceStoppedEventArgs (bool p0)
		{
			P0 = p0;
		}
		public bool P0 { get; }
	}
}
