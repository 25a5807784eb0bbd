using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.PC.SerialDomains.Serial
{
    /// <summary>
    /// <see cref="MarshalByRefObject"/> port for PC platform.
    /// </summary>
    public sealed class PCSerialPort : MarshalByRefObject, IUpdateConnection
    {
        /// <summary>
        /// The <see cref="System.IO.Ports.SerialPort"/> instance.
        /// </summary>
        [NotNull]
        private readonly SerialPort port;

        /// <summary>
        /// Initialize an instance of <see cref="PCSerialPort"/> class.
        /// </summary>
        /// <param name="portName">The <see cref="SerialPort.PortName"/> value.</param>
        public PCSerialPort([NotNull] string portName)
        {
            // Only IOException is turned into a FailureException; other constructor exceptions,
            // such as an argument error for a bad name, pass through to the caller.
            try
            {
                port = new SerialPort(portName);
            }
            catch (IOException exception)
            {
                throw new FailureException(ErrorCode.CannotOpenDevice, exception);
            }
        }

        /// <summary>
        /// Indicate whether the port is currently open.
        /// </summary>
        public bool IsOpen => port.IsOpen;
        
        /// <summary>
        /// Check if the connection is open.
        /// </summary>
        /// <returns>The connection <see cref="CancellableFallible{Unit}"/>.</returns>
        public CancellableFallible<Unit> CheckOpen()
        {
            // The port is opened lazily on first use, so every Read, Write and Flush can trigger
            // an Open and return its failure code instead of throwing.
            return !IsOpen ? Open() : (CancellableFallible<Unit>) Unit.Instance;
        }
        
        /// <summary>
        /// Asynchronously close the connection.
        /// </summary>
        /// <returns>A <see cref="CancellableFallible{Unit}"/>.</returns>
        [NotNull]
        [ItemNotNull]
        public Task<CancellableFallible<Unit>> CloseAsync()
        {
            // Closing runs on a worker task so a slow driver close does not block the caller;
            // ClosePorts waits on these tasks with a bound.
            return Task.Run<CancellableFallible<Unit>>(() =>
            {
                try
                {
                    port.Close();
                    return Unit.Instance;
                }
                catch (IOException exception)
                {
                    Logger.E(exception);
                    return ErrorCode.CannotCloseDevice;
                }
            });
        }

        /// <summary>
        /// Flush the connection.
        /// </summary>
        /// <returns>The response <see cref="CancellableFallible{Unit}"/>.</returns>
        [NotNull]
        public CancellableFallible<Unit> Flush()
        {
            try
            {
                var result = CheckOpen();
                // Flush runs only when the port is open or could be opened; otherwise the open
                // failure is returned unchanged.
                if (result is Success<Unit>) port.BaseStream.Flush();
                return result;
            }
            catch (ObjectDisposedException)
            {
                return ErrorCode.ConnectionClosed;
            }
            catch (InvalidOperationException)
            {
                return ErrorCode.ConnectionClosed;
            }
            catch (TimeoutException)
            {
                return ErrorCode.ConnectionTimeout;
            }
        }

        /// <summary>
        /// Read bytes from the connection
        /// </summary>
        /// <param name="buffer">A buffer that will store the read values.</param>
        /// <param name="offset">The offset in the buffer where to start writing the data.</param>
        /// <param name="count">The maximum number of tokens to be read.</param>
        /// <param name="timeout">The operation timeout.</param>
        /// <returns>The <see cref="CancellableFallible{Int32}"/> with the number of tokens
        /// that have been read from the device.</returns>
        [NotNull]
        public CancellableFallible<int> Read([NotNull] byte[] buffer, int offset, int count, int timeout)
        {
            return CheckOpen().SelectMany<Unit, int>(_ =>
            {
                // The timeout is set on the port before every read because the port is shared and
                // each caller may pass a different value.
                port.ReadTimeout = timeout;
                try
                {
                    // The stream may return fewer bytes than count; callers must check the
                    // returned number.
                    return port.BaseStream.Read(buffer, offset, count);
                }
                catch (TimeoutException)
                {
                    return ErrorCode.ConnectionTimeout;
                }
            });
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return port.PortName;
        }

        /// <inheritdoc />
        public bool UpdateRoundtrip<T>(IRoundtripMessage<T> message, int timeout, bool log) where T : class, IMessage
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            try
            {
                // Succeeds only when the write succeeds, a message is read back, and that message
                // has type T; a reply of any other type, such as an ACK or NACK, yields false.
                return WriteMessage(message, timeout, log)
                    .SelectMany(success => ReadMessage(timeout, log), (success, read) => new { success, read })
                    .SelectMany(a => a.read.SelectTyped<T>())
                    .OrDefault() != null;
            }
            catch (TimeoutException exception)
            {
                Logger.E(exception);
                return false;
            }
        }

        /// <summary>
        /// Write bytes to the connection.
        /// </summary>
        /// <param name="buffer">The <see cref="byte"/> buffer that contains the information to write.</param>
        /// <param name="offset">The offset in the buffer where to start reading the data.</param>
        /// <param name="count">The maximum number of tokens to be written.</param>
        /// <param name="timeout">The operation timeout.</param>
        /// <returns>No value.</returns>
        [NotNull]
        public CancellableFallible<Unit> Write([NotNull] byte[] buffer, int offset, int count, int timeout)
        {
            return CheckOpen().SelectMany<Unit, Unit>(_ =>
            {
                try
                {
                    port.WriteTimeout = timeout;
                    port.BaseStream.Write(buffer, offset, count);
                    return Unit.Instance;
                }
                catch (TimeoutException)
                {
                    return ErrorCode.ConnectionTimeout;
                }
                catch (IOException)
                {
                    return ErrorCode.IoExceptionEncountered;
                }
            });
        }

        /// <inheritdoc />
        public CancellableFallible<int> WriteFile(string filename, byte[] content, int number, Action<int> update, bool log)
        {
            return ConnectionExtensions.WriteFile(this, filename, content, number, update, log);
        }
        
        /// <summary>
        /// Open the connection.
        /// </summary>
        /// <returns>The response <see cref="CancellableFallible{Unit}"/>.</returns>
        [NotNull]
        private CancellableFallible<Unit> Open()
        {
            try
            {
                port.Open();
            }
            catch (UnauthorizedAccessException exception)
            {
                Logger.E(exception);
                return ErrorCode.AccessDeniedDevice;
            }
            catch (ArgumentOutOfRangeException exception)
            {
                Logger.E(exception);
                return ErrorCode.DeviceNotFound;
            }
            catch (ArgumentException exception)
            {
                Logger.E(exception);
                return ErrorCode.PortNameNull;
            }
            catch (IOException exception)
            {
                // Every IOException maps to the same code; only the one with this HRESULT is
                // logged.
                if (exception.HResult == unchecked((int) 0x80131620)) Logger.E(exception);
                return ErrorCode.CannotOpenDevice;
            }
            catch (InvalidOperationException exception)
            {
                Logger.E(exception);
                return ErrorCode.PortAlreadyOpen;
            }
            catch (TimeoutException)
            {
                return ErrorCode.ConnectionTimeout;
            }
            // Reached only when Open did not throw, so the port is open.
            return Unit.Instance;
        }

        /// <summary>
        /// Read a message from the connection.
        /// </summary>
        /// <param name="timeout">The operation timeout.</param>
        /// <param name="log">A value indicating whether to log the conversion.</param>
        /// <returns>The read <see cref="CancellableFallible{Message}"/>.</returns>
        [NotNull]
        private CancellableFallible<Message> ReadMessage(int timeout, bool log)
        {
            // Framing bytes: a frame starts with stx and ends with etx, while a lone ack as the
            // first byte is a complete reply by itself.
            const byte ack = 6;
            const byte etx = 3;
            const byte stx = 2;

            var read = new List<byte>();
            try
            {
                byte token;
                do
                {
                    // Bytes are read one at a time so reading stops exactly at etx and never
                    // consumes bytes of the next frame.
                    var buffer1 = new byte[1];

                    // A read that returns zero bytes is treated as a timeout, so the loop cannot
                    // spin forever on an empty stream.
                    var chf = Read(buffer1, 0 , 1, timeout).SelectMany(read1 => read1 == 1 ? (CancellableFallible<byte>) buffer1[0] : ErrorCode.ConnectionTimeout);
                    switch (chf)
                    {
                        case Cancelled<byte> cancelled:
                            return cancelled.Cast<Message>();
                        case Failed<byte> failed:
                            return failed.Cast<Message>();
                        case Success<byte> chs:
                            token = (byte) chs;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(chf), chf, "Unexpected");
                    }
                    // The ack check applies only to the first byte; an ack byte inside a frame is
                    // kept as data.
                    if (read.Count == 0 && token == ack) return ACK.Instance;
                    read.Add(token);
                }
                while (token != etx);
            }
            catch (TimeoutException)
            {
                return ErrorCode.ConnectionTimeout;
            }
            catch (IOException)
            {
                return "Sigh, try again";
            }
            // The frame must start with stx and must not have a second stx right after it;
            // otherwise the input buffer is flushed to drop the garbage before reporting an
            // invalid message.
            if ((read.Count > 0 && read[0] != stx) || (read.Count > 1 && read[1] == stx))
            {
                Flush();
                return ErrorCode.InvalidMessage;
            }
            // Read message
            var cancellableFallible = MessageFactory.FromEscapedData(read.ToArray().IsEscaped(), log: log);
            if (!(cancellableFallible is Success<Message> success)) return cancellableFallible;
            var result = success.Value;
            // A NACK is still returned as a normal message; it is only logged here for debugging.
            if (result is Nack) Logger.D($"!!!NACK!!! {result}");
            return result;
        }
        
        /// <summary>
        /// Write a message to the connection.
        /// </summary>
        /// <param name="message">The <see cref="IMessage"/> instance to write.</param>
        /// <param name="timeout">The operation timeout.</param>
        /// <param name="log">A value indicating whether to log the conversion.</param>
        /// <returns>The response <see cref="CancellableFallible{Unit}"/>.</returns>
        [NotNull]
        private CancellableFallible<Unit> WriteMessage([NotNull] IMessage message, int timeout, bool log)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            try
            {
                // The escaped raw form is what goes on the wire, so framing bytes inside the
                // payload cannot end the frame early.
                var buffer = message.RawEscaped.ToArray();
                var result = Write(buffer, 0, buffer.Length, timeout);

                return result;
            }
            catch (TimeoutException)
            {
                return ErrorCode.ConnectionTimeout;
            }
            catch (IOException)
            {
                return ErrorCode.IoExceptionEncountered;
            }
        }
    }
}
