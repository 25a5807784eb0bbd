/*
 * Wraps another connection and forwards every member of the connection contract to it, so a
 * subclass only overrides the virtual roundtrip methods it needs to change. Port, closing, file
 * writing and the timeout coefficient always act on the wrapped connection.
 */
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Either;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.ToolUpdate;
using System;
using System.Threading;

namespace VALLATIA.Portable.Serial.Connections {
    public abstract class ProxyConnection : IConnection {
        protected ProxyConnection(IConnection proxied) {
            // Rejecting null here lets every forwarding member dereference Proxied without checks.
            Proxied = proxied ?? throw new ArgumentNullException(nameof(proxied));
        }

        /// <summary>
        /// The setter writes through, so the change is visible to anything else holding the wrapped
        /// connection.
        /// </summary>
        public double DeviceTypeTimeoutCoefficent { get => Proxied.DeviceTypeTimeoutCoefficent; set => Proxied.DeviceTypeTimeoutCoefficent = value; }
        public string Port => Proxied.Port;
        public IConnection Proxied { get; }

        public CancellableFallible<Unit> Close() => Proxied.Close();
        /// <summary>
        /// Equality and hashing come from the wrapped object, so hashed collections treat a proxy
        /// like the connection it wraps.
        /// </summary>
        public override bool Equals(object obj) => Proxied.Equals(obj);
        public override int GetHashCode() => Proxied.GetHashCode();
        public virtual AsyncFlow<TOut> RoundtripWithTimeoutAsync<TOut>(IRoundtripMessage<TOut> message, CancellationToken token) where TOut : class, IMessage => Proxied.RoundtripWithTimeoutAsync(message, token);
        /// <summary>
        /// Not virtual, so overriding the single-result overload above leaves two-result messages
        /// going straight to the wrapped connection.
        /// </summary>
        public AsyncFlow<Either<TLOut, TROut>> RoundtripWithTimeoutAsync<TLOut, TROut>(IRoundtripMessage<TLOut, TROut> message, CancellationToken token) where TLOut : class, IMessage where TROut : class, IMessage => Proxied.RoundtripWithTimeoutAsync(message, token);
        public virtual AsyncFlow<IMessage> UnsafeRoundtripWithTimeoutAsync(IMessage message, CancellationToken token) => Proxied.UnsafeRoundtripWithTimeoutAsync(message, token);
        public override string ToString() => Proxied.ToString();
        public CancellableFallible<int> WriteFile(FileInfo file, int number, Action<int> update, bool log) => Proxied.WriteFile(file, number, update, log);
    }
}
