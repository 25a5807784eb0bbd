/*
 * Exposes a serial port held by Controller as a buffered connection. Every read, write, flush and
 * file write is forwarded to Controller with the port name as the key, and the class keeps no
 * other state.
 */
using System;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.Portable.Serial;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.ADT;
using FileInfo = VALLATIA.Portable.Model.ToolUpdate.FileInfo;

namespace VALLATIA.PC.SerialDomains.App
{
    public sealed class PCSerialPort : BufferedConnection
    {
        public PCSerialPort(string port) : base(1)
        {
            Port = port;
        }

        public override string Port { get; }

        /// <summary>
        /// The port always reports as open and Open does nothing, because Controller holds the
        /// actual port.
        /// </summary>
        protected override bool IsOpen => true;

        public override Fallible<Unit> Close()
        {
            // Closing does not close anything by port name; it calls Controller.RegenSerialDomain
            // instead.
            Controller.RegenSerialDomain();
            return Unit.VALUE;
        }

        public override string ToString()
        {
            return Port;
        }

        public override Fallible<int> WriteFile(FileInfo file, int number, Action<int> update, bool log)
        {
            return Controller.WriteFile(Port, file, number, update, log);
        }

        protected override Fallible<Unit> OnFlush()
        {
            return Controller.Flush(Port);
        }

        protected override Fallible<Unit> Open()
        {
            return Unit.VALUE;
        }

        protected override Fallible<int> Read(byte[] buffer, int offset, int count, int timeout)
        {
            return Controller.Read(Port, buffer, offset, count, timeout);
        }

        protected override Fallible<Unit> Write(byte[] buffer, int offset, int count, int timeout)
        {
            // The value Controller.Write returns is dropped, so only success or failure reaches
            // the caller.
            return Controller.Write(Port, buffer, offset, count, timeout).Discard();
        }

    }
}
