/*
 * Relays bytes between each attached OBD device and a TCP server found by PortScanner, driven by
 * messages. Setup subscribes to the serial controller's attach and detach events and posts a
 * Connected message for each device already present. Update turns each message into a new
 * immutable Model. A Connected message for a device with no client scans for the server and starts
 * two copy threads, one for each direction; a Disconnected message detaches the device and closes
 * its socket. Cleanup unsubscribes and tears down each connection still in the model, and an
 * unexpected copy error raises FatalError and stops the connector.
 */
using VALLATIA.DroidLibrary.Serial;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT.Either;
using VALLATIA.Portable.Log;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Droid.Controller
{
	internal class OBDConnector : Agent<OBDConnector.Msg, OBDConnector.Model>
	{
		/// <summary>
		/// Hides the base event; a copy thread raises it just before Stop when a relay fails while
		/// its device is still attached.
		/// </summary>
		public new event System.EventHandler FatalError;

		protected override void Cleanup(OBDConnector.Model currentModel)
		{
			AndroidSerialController.OBDDetached -= OBDDetached;
			AndroidSerialController.OBDConnected -= OBDConnected;

			foreach (var connection in currentModel)
			{
				// Device and socket are each released in their own try, so one failure is logged
				// and the remaining connections are still closed.
				try
				{
					connection.Device.Detached();
				}
				catch (System.Exception e)
				{
					Logger.E(e);
				}

				try
				{
					connection.Client.Close();
				}
				catch (System.Exception e)
				{
					Logger.E(e);
				}
			}
		}

		protected override void Setup()
		{
			AndroidSerialController.OBDConnected += OBDConnected;
			AndroidSerialController.OBDDetached += OBDDetached;

			foreach (var device in AndroidSerialController.OBDDevices)
			{
				Post(new Msg.Connected(device));
			}
		}

		protected override async Task<Model> Update(Msg msg, Model model)
		{
			switch (msg)
			{
				case null:
					throw new ArgumentOutOfRangeException(nameof(msg));
				// A device that already has a client is left as it is, so a repeated attach event
				// does not open a second relay.
				case Msg.Connected connected when model.GetClient(connected.Device) != null:
					return model;
				case Msg.Connected connected:
					// Open communication with ELM Server
					var result = await ConnectAsync(connected.Device);
					// Only a Right result carries a TcpClient; any other result passes null here.
					return model.Connected(connected.Device, (result as Either<PortScanner.PortScanError, TcpClient>.Right)?.Value);
				case Msg.Disconnected disconnected:
					// The client is looked up before the model drops the entry, because
					// Disconnected removes it.
					Disconnect(disconnected.Device, model.GetClient(disconnected.Device));
					return model.Disconnected(disconnected.Device);
				default:
					throw new ArgumentOutOfRangeException(nameof(msg));
			}
		}

		private static void Disconnect(OBDDevice device, TcpClient client)
		{
			// Separate try blocks keep a throwing Detached from skipping the socket close.
			try
			{
				device.Detached();
			}
			catch (System.Exception e)
			{
				Logger.E(e);
			}

			try
			{
				client.Close();
			}
			catch (System.Exception e)
			{
				Logger.E(e);
			}
		}

		private AsyncFlow<PortScanner.PortScanError, TcpClient> ConnectAsync(OBDDevice device)
		{
			Logger.G("prelude", nameof(ConnectAsync));

			// The copy threads are started inside the Select projection, so they get the exact
			// client the scan returns.
			return PortScanner.ConnectAsync(Token).Select(
				client =>
				{
					Logger.G("step", nameof(ConnectAsync));

					StartCommunicationThreads(device, client);

					return client;
				});
		}

		private void OBDConnected(object sender, AndroidSerialController.OBDEventArgs e)
		{
			Post(new Msg.Connected(e.Device));
		}

		private void OBDDetached(object sender, AndroidSerialController.OBDEventArgs e)
		{
			Post(new Msg.Disconnected(e.Device));
		}

		private void StartCommunicationThreads(OBDDevice device, TcpClient client)
		{
			// Shared by both threads of this link: when one fails it cancels, and the other's loop
			// ends at its next check.
			var cts = new CancellationTokenSource();

			// The scan's time limit is for its probes: the relay waits for the server as long as it takes.
			client.ReceiveTimeout = 0;

			// Threads
			new Thread(() => ConnectionThread(
				rawRead: (buffer, offset, count) => device.Connection?.RawRead(buffer, offset, count),
				rawWrite: (buffer, offset, count) => client.Client?.Send(buffer, offset, count, SocketFlags.None)
			)).Start();

			// Server to device direction; a null Client or Connection makes the read or write
			// yield null, which ends the thread.
			new Thread(() => ConnectionThread(
				rawRead: (buffer, offset, count) => client.Client?.Receive(buffer, offset, count, SocketFlags.None),
				rawWrite: (buffer, offset, count) => device.Connection?.RawWrite(buffer, offset, count)
			)).Start();

		    void ConnectionThread(Func<byte[], int, int, int?> rawRead, Func<byte[], int, int, int?> rawWrite)
			{
				try
				{
					Logger.G("prelude", nameof(StartCommunicationThreads));

					var buffer = new byte[8192];

					while (!IsCancellationRequested && !cts.IsCancellationRequested)
					{
						var nBytes = rawRead(buffer, 0, buffer.Length);

						// A null or negative count ends the thread; a count of zero writes nothing
						// and reads again.
						if (!nBytes.HasValue || nBytes.Value < 0) return;

						// Writes can be partial: if 100 bytes are read and the write returns 60,
						// the next write sends the last 40 from offset 60.
						for (var i = 0; i < nBytes;)
						{
							var numBytesWritten = rawWrite(buffer, i, nBytes.Value - i);

							// A null or non-positive write count ends the thread, since adding
							// zero to i would never finish the loop.
							if (!numBytesWritten.HasValue || numBytesWritten.Value <= 0) return;

							i += numBytesWritten.Value;
						}
					}
				}
				catch (System.Exception e)
				{
					// A detach, or the connector's stop, closes the link under a blocked read: that
					// ends this device's threads, not the connector.
					if (IsCancellationRequested || !AndroidSerialController.OBDDevices.Contains(device)) return;

					Logger.E(e);

					// Stops the sibling thread of this link before the whole connector is stopped.
					cts.Cancel();

					FatalError?.Invoke(this, System.EventArgs.Empty);

					// Any other copy error stops the whole connector, not only this device's link.
					Stop();
				}
				finally
				{
					Logger.G("run", nameof(StartCommunicationThreads));
				}
			}

		}

		/// <summary>
		/// Immutable list of live device-to-socket pairs; every change copies the list into a new
		/// Model, so an earlier Model is never altered.
		/// </summary>
		internal sealed class Model : IImmutable, System.Collections.Generic.IEnumerable<Model.Connection>
		{
			public Model() : this(new System.Collections.Generic.List<Connection>())
			{
			}
			
			private Model(System.Collections.Generic.List<Connection> devices)
			{
				Devices = devices ?? throw new System.ArgumentNullException(nameof(devices));
			}
			
			public class Connection
			{
				public Connection(OBDDevice device, TcpClient client)
				{
					Device = device ?? throw new System.ArgumentNullException(nameof(device));
					Client = client ?? throw new System.ArgumentNullException(nameof(client));
				}

				public TcpClient Client { get; }
				public OBDDevice Device { get; }
			}

			private System.Collections.Generic.List<Connection> Devices { get; }

			public Model Connected(OBDDevice device, TcpClient client)
			{
				// Appends without looking for an existing entry; Update checks GetClient first to
				// keep duplicates out.
				var all = new System.Collections.Generic.List<Connection>(Devices) {new Connection(device, client)};
				return new Model(all);
			}

			public Model Disconnected(OBDDevice device)
			{
				var next = new System.Collections.Generic.List<Connection>(Devices);

				// Matching is by reference, so each entry for this exact device object goes, and
				// an unknown device yields an unchanged copy.
				next.RemoveAll(t => ReferenceEquals(t.Device, device));

				return new Model(next);
			}

			public TcpClient GetClient(OBDDevice device)
			{
				// Null when the device has no entry, which is how Update tells a new attach from a
				// repeated one.
				return Devices.FirstOrDefault(t => ReferenceEquals(t.Device, device))?.Client;
			}

			public System.Collections.Generic.IEnumerator<Connection> GetEnumerator()
			{
				return Devices.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// Update handles only these two subtypes; any other message reaches its default case and
		/// throws.
		/// </summary>
		internal abstract class Msg
		{
			protected Msg()
			{
			}

			public sealed class Connected : Msg
			{
				public Connected(OBDDevice device)
				{
					Device = device;
				}

				public OBDDevice Device { get; }
			}

			public sealed class Disconnected : Msg
			{
				public Disconnected(OBDDevice device)
				{
					Device = device;
				}

			    public OBDDevice Device { get; }
			}
		}
	}
}
