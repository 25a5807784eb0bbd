/*
 * A base class for connections that wrap another one: every member forwards to Proxied. Only
 * RoundtripWithTimeoutAsync is virtual, so subclasses can intercept roundtrips. Port, Bluetooth
 * identity, timeout coefficient, Close and WriteFile always reach the wrapped connection.
 */
using System;
using System.Threading;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Messages;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.Portable.ADT;

namespace VALLATIA.Portable.Serial.Connections
{
    public abstract class ProxyConnection : IConnection
    {
        protected ProxyConnection(IConnection proxied)
        {
            // A null connection throws here, so every forwarded call can count on Proxied being
            // set.
            Proxied = proxied ?? throw new ArgumentNullException(nameof(proxied));
        }

        public double DeviceTypeTimeoutCoefficent
        {
            get => Proxied.DeviceTypeTimeoutCoefficent;
            set => Proxied.DeviceTypeTimeoutCoefficent = value;
        }

        public string Port => Proxied.Port;
        public IConnection Proxied { get; }
        public BluetoothIdentifier BluetoothIdentifier => Proxied.BluetoothIdentifier;

        public Fallible<Unit> Close() => Proxied.Close();

        /// <summary>
        /// Equality and hash come from the wrapped connection, so proxy.Equals(inner) is true
        /// whenever inner equals itself.
        /// </summary>
        public override bool Equals(object obj) => Proxied.Equals(obj);

        public override int GetHashCode() => Proxied.GetHashCode();

        public virtual AsyncFlow<TOut> RoundtripWithTimeoutAsync<TOut>(IRoundtripMessage<TOut> message, CancellationToken token) where TOut : class, IMessage =>
            Proxied.RoundtripWithTimeoutAsync(message, token);

        public override string ToString()
        {
            return Proxied.ToString();
        }

        public Fallible<Int32> WriteFile(FileInfo file, Int32 number, Action<Int32> update, Boolean log) =>
            Proxied.WriteFile(file, number, update, log);
    }
}
