/*
 * Adapts a named port to BufferedConnection by forwarding reads, writes, flushes and file writes
 * to the static Controller along with the port name.
 */
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using System;
using System.Collections.Concurrent;
using VALLATIA.Portable.Log;
using System.IO.Ports;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.Model.ToolUpdate;

namespace VALLATIA.SerialDomains.App
{
    public sealed class PCSerialPort : BufferedConnection
    {
        private readonly string port;

        public override string Port => port;

        public PCSerialPort(string port)
            : base(1)
        {
            this.port = port;
        }

        protected override Fallible<Unit> Write(byte[] buffer, int offset, int count, int timeout) 
            => Controller.Write(Port, buffer, offset, count, timeout).Select(success => Unit.Instance);

        protected override Fallible<Unit> OnFlush() => Controller.Flush(Port);

        protected override Fallible<int> Read(byte[] buffer, int offset, int count, int timeout)
            => Controller.Read(Port, buffer, offset, count, timeout);

        public override string ToString() => Port;

        public override Fallible<Unit> Close()
        {
            // Closing rebuilds the shared serial domain rather than only this port, affecting
            // every port routed through the Controller.
            Controller.RegenSerialDomain();
            return Unit.Instance;
        }

        /// <summary>
        /// No open state is kept locally, because each call carries the port name to the
        /// controller.
        /// </summary>
        protected override sealed bool IsOpen => true;

        protected override sealed Fallible<Unit> Open() => Unit.Instance;

        public override Fallible<int> WriteFile(FileInfo file, int number, Action<int> update, bool log)
            => Controller.WriteFile(Port, file, number, update, log);
    }
}
