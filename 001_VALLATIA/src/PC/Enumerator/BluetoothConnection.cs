/*
 * Wraps a Bluetooth client as a buffered connection to one device's serial port service. The
 * socket opens lazily: the first Read or Write goes through WithConnection, which runs Open under
 * a timeout and then calls itself again, and later calls reuse the client's network stream. IO and
 * socket exceptions from every operation become ErrorCode.SerialDetached.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.ADT;
using BluetoothAddress = InTheHand.Net.BluetoothAddress;

namespace VALLATIA.PC.Enumerator
{
    internal sealed class BluetoothConnection : BufferedConnection
    {
        private readonly BluetoothAddress address;
        private readonly BluetoothClient client = new BluetoothClient();
        /// <summary>
        /// Set on the first read or write, before Open runs, and never reset. IsOpen reports this
        /// flag, not the socket state.
        /// </summary>
        private bool started = false;

        public BluetoothConnection(BluetoothAddress address) : base(1)
        {
            this.address = address;
        }

        public override BluetoothIdentifier BluetoothIdentifier => new BluetoothIdentifier(address.ToByteArrayLittleEndian());

        /// <summary>
        /// Shows the address followed by Conn or Disc, depending on whether the client is connected
        /// at that moment. ToString reuses it.
        /// </summary>
        public override string Port => $"{address} {(client.Connected ? "Conn" : "Disc")}";

        protected override bool IsOpen => started;

        public override Fallible<Unit> Close()
        {
            try
            {
                // Close leaves started set, so later reads or writes do not reopen the socket.
                // Instead they return SerialDetached because the client is no longer connected.
                client.Close();
                return Unit.VALUE;
            }
            catch (IOException)
            {
                return ErrorCode.SerialDetached;
            }
            catch (SocketException)
            {
                return ErrorCode.SerialDetached;
            }
        }

        public override string ToString()
        {
            return $"Bluetooth: {Port}";
        }

        protected override Fallible<Unit> Open()
        {
            try
            {
                client.Connect(address, BluetoothService.SerialPort);
                return Unit.VALUE;
            }
            catch (IOException)
            {
                return ErrorCode.SerialDetached;
            }
            catch (SocketException)
            {
                return ErrorCode.SerialDetached;
            }
        }

        protected override Fallible<int> Read(byte[] buffer, int offset, int count, int timeout)
        {
            return WithConnection(stream => stream.Read(buffer, offset, count), timeout);
        }

        protected override Fallible<Unit> Write(byte[] buffer, int offset, int count, int timeout)
        {
            return WithConnection(stream =>
            {
                stream.Write(buffer, offset, count);
                return Unit.VALUE;
            }, timeout);
        }

        private Fallible<T> WithConnection<T>(Func<NetworkStream, T> func, int timeout)
        {
            try
            {
                if (!started)
                {
                    started = true;
                    // Open runs with Timeout(10000). On success the call recurses, and because
                    // started is now true it goes straight to the stream. If Open fails, its error
                    // is returned and started stays true, so later calls find a disconnected
                    // client and fail with SerialDetached.
                    return new Func<Fallible<Unit>>(Open).Timeout(10000).SelectMany(success => WithConnection(func, timeout), (success, result) => result);
                }
                if (!client.Connected)
                    return ErrorCode.SerialDetached;
                NetworkStream stream = client.GetStream();
                // Timeouts are set again on every call because each read or write passes its own
                // value.
                stream.ReadTimeout = timeout;
                stream.WriteTimeout = timeout;
                return func(stream);
            }
            catch (IOException)
            {
                return ErrorCode.SerialDetached;
            }
            catch (SocketException)
            {
                return ErrorCode.SerialDetached;
            }
        }
    }
}
