using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Threading.Tasks;
using VALLATIA.PC.SerialDomains.Cross;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;

namespace VALLATIA.PC.SerialDomains.Serial
{
    /// <summary>
    /// Kept <see cref="MarshalByRefObject"/> for serial communication.
    /// </summary>
    internal sealed class Controller : MarshalByRefObject
    {
        /// <summary>
        /// Object for detecting thread access.
        /// </summary>
        private readonly object backLock = new object();

        /// <summary>
        /// <see cref="PCSerialPort"/> dictionary per port name.
        /// </summary>
        private readonly Dictionary<string, PCSerialPort> ports = new Dictionary<string, PCSerialPort>();

        /// <summary>
        /// Close all ports.
        /// </summary>
        public void ClosePorts()
        {
            // Closes are started for all ports first and then awaited together, so one slow port
            // does not delay the others.
            var closes = new List<Task>();
            lock (backLock)
            {
                foreach (var port in ports.Values)
                    try
                    {
                        // A failure to start closing one port is swallowed so the remaining ports
                        // are still closed.
                        closes.Add(port.CloseAsync());
                    }
                    catch
                    {
                        // Never mind
                    }
                try
                {
                    // Waits at most 1000 ms in total; tasks still running after that are left
                    // running, and their results are ignored.
                    Task.WaitAll(closes.ToArray(), 1000);
                }
                catch
                {
                    // Never mind
                }
            }
        }

        /// <summary>
        /// Flush a port.
        /// </summary>
        /// <param name="portName">The <see cref="Connection.Port" /> name.</param>
        /// <returns>The response <see cref="CrossDomainFallible{T}" />.</returns>
        public CrossDomainFallible<int> Flush(string portName)
        {
            // A port that is not open is not opened just to flush it; success always maps to 0,
            // because only success or failure matters across the domain boundary.
            lock (backLock) return GetPort(portName)
                .Select(port => port.IsOpen ? port.Flush() : Unit.Instance)
                .Select(_ => 0)
                .CrossDomain();
        }
        
        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>An object of type System.Runtime.Remoting.Lifetime.ILease used to control the lifetime policy for this instance. This is the current lifetime service object for this instance if one exists; otherwise, a new lifetime service object initialized to the value of the System.Runtime.Remoting.Lifetime.LifetimeServices.LeaseManagerPollTime property.</returns>
        /// <exception cref="System.Security.Permissions.SecurityPermission">Requires permission to control operations on MarshalByRefObject. Associated enumeration: SecurityPermissionFlag.Infrastructure.</exception>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService() => null;

        /// <summary>
        /// Read bytes from the connection
        /// </summary>
        /// <param name="portName">The <see cref="Connection.Port" /> name.</param>
        /// <param name="buffer">A buffer that will store the read values.</param>
        /// <param name="offset">The offset in the buffer where to start writing the data.</param>
        /// <param name="count">The maximum number of tokens to be read.</param>
        /// <param name="timeout">The operation timeout.</param>
        /// <returns>The response <see cref="CrossDomainFallible{Byte}" />.</returns>
        public CrossDomainFallible<Tuple<int, byte[]>> Read(string portName, byte[] buffer, int offset, int count, int timeout)
        {
            // The buffer is returned with the count because arguments are copied across an
            // application domain boundary, so the caller's own array would not see the bytes that
            // were read.
            lock (backLock) return GetPort(portName)
                .SelectMany(port => port.Read(buffer, offset, count, timeout),
                    (port, read) => Tuple.Create(read, buffer))
                .CrossDomain();
        }

        /// <summary>
        /// Write bytes to the connection
        /// </summary>
        /// <param name="portName">The <see cref="Connection.Port" /> name.</param>
        /// <param name="buffer">A buffer that contains the data to write.</param>
        /// <param name="offset">The offset in the buffer where to start reading the data.</param>
        /// <param name="count">The maximum number of tokens to be written.</param>
        /// <param name="timeout">The operation timeout.</param>
        /// <returns>The response <see cref="CrossDomainFallible{Byte}" />.</returns>
        public CrossDomainFallible<int> Write(string portName, byte[] buffer, int offset, int count, int timeout)
        {
            lock (backLock) return GetPort(portName)
                .SelectMany(port => port.Write(buffer, offset, count, timeout), (port, result) => 0)
                .CrossDomain();
        }

        /// <summary>
        /// Write a file to the device.
        /// </summary>
        /// <param name="portName">The <see cref="Connection.Port" /> name.</param>
        /// <param name="filename">The name of the file to write on the device.</param>
        /// <param name="content">The content of the file to write on the device.</param>
        /// <param name="number">The number to write on device.</param>
        /// <param name="log">A value indicating whether to log the conversion.</param>
        /// <returns>The response <see cref="CrossDomainFallible{Byte}" />.</returns>
        public CrossDomainFallible<int> WriteFile(string portName, string filename, byte[] content, int number, bool log)
        {
            // Progress callbacks are dropped here, since a delegate from the calling domain is not
            // passed across.
            lock (backLock) return GetPort(portName)
                .SelectMany(port => port.WriteFile(filename, content, number, _ => { }, log), (port, result) => 0)
                .CrossDomain();
        }

        /// <summary>
        /// Build a <see cref="PCSerialPort" />.
        /// </summary>
        /// <param name="portName">The <see cref="Connection.Port" /> name.</param>
        /// <returns>The built <see cref="PCSerialPort" />.</returns>
        private static PCSerialPort BuildPort(string portName)
        {
            return new PCSerialPort(portName);
        }

        /// <summary>
        /// Obtain a <see cref="PCSerialPort" />.
        /// </summary>
        /// <param name="portName">The <see cref="Connection.Port" /> name.</param>
        /// <returns>The obtained <see cref="PCSerialPort" />.</returns>
        private CancellableFallible<PCSerialPort> GetPort(string portName)
        {
            // The lock is re-entrant, so calling this from the public methods, which already hold
            // backLock, does not deadlock.
            lock (backLock)
            {
                try
                {
                    // One PCSerialPort is kept for each name and reused, so a port is opened once
                    // and stays open across calls until ClosePorts.
                    if (ports.TryGetValue(portName, out var port)) return port;
                    var built = BuildPort(portName);
                    ports.Add(portName, built);
                    return built;
                }
                catch (FailureException exception)
                {
                    return exception.ToCancellableFallible<PCSerialPort>();
                }
                catch (Exception exception)
                {
                    // Any other construction error becomes a failure carrying only the exception
                    // message, without an error code.
                    return exception.Message;
                }
            }
        }
    }
}
