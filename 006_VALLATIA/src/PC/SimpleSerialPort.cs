using System;
using System.IO.Ports;

namespace VALLATIA.PC
{
    /// <summary>
    /// Simple serial port.
    /// </summary>
    public sealed class SimpleSerialPort : Portable.Serial.Connections.BufferedConnection, IDisposable
    {
        /// <summary>
        /// The <see cref="System.IO.Ports.SerialPort"/> instance.
        /// </summary>
        private readonly SerialPort port;
        
        /// <summary>
        /// Initialize an instance ot <see cref="SimpleSerialPort"/> class.
        /// </summary>
        /// <param name="serialDevice">The serial connection id.</param>
        public SimpleSerialPort(string serialDevice, int timeoutCoefficent = 1) : base(timeoutCoefficent)
        {
            // Creating the port does not open it; the base class calls Open when needed.
            port = new SerialPort(serialDevice);
        }

        /// <summary>
        /// Indicate whether the port is currently open.
        /// </summary>
        protected override bool IsOpen => port.IsOpen;

        /// <summary>
        /// The device string.
        /// </summary>
        public override string Port => port.PortName;

        /// <inheritdoc />
        public override Portable.ADT.Fallible.CancellableFallible<Portable.ADT.Unit> Close()
        {
            // Unlike PCSerialPort, this class maps no exceptions: failures from the port propagate
            // as exceptions to the BufferedConnection base.
            port.Close();
            return Portable.ADT.Unit.Instance;
        }

        /// <summary>
        /// Perform application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            port.Dispose();
        }
        
        /// <inheritdoc />
        protected override Portable.ADT.Fallible.CancellableFallible<Portable.ADT.Unit> Open()
        {
            port.Open();
            return Portable.ADT.Unit.Instance;
        }

        /// <summary>
        /// Read bytes from the connection
        /// </summary>
        /// <param name="buffer">A buffer that will store the read values.</param>
        /// <param name="offset">The offset in the buffer where to start writing the data.</param>
        /// <param name="count">The maximum number of tokens to be read.</param>
        /// <param name="timeout">The operation timeout.</param>
        /// <returns>The number of tokens that have been read from the device.</returns>
        protected override Portable.ADT.Fallible.CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout)
        {
            // The timeout is set before every call, so each call's value wins. A timeout throws
            // TimeoutException instead of returning a failed result.
            port.ReadTimeout = timeout;
            return port.BaseStream.Read(buffer, offset, count);
        }

        /// <inheritdoc />
        protected override Portable.ADT.Fallible.CancellableFallible<Portable.ADT.Unit> Write(byte[] buffer, int offset, int count, int timeout)
        {
            port.WriteTimeout = timeout;
            port.BaseStream.Write(buffer, offset, count);
            return Portable.ADT.Unit.Instance;
        }
    }
}
