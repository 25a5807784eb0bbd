/*
 * Routes serial-port reads, writes, flushes and file writes into a separate AppDomain that hosts
 * the port controller. It tears that domain down and rebuilds it when calls fail. A static
 * constructor builds the first domain. Every call and every rebuild holds FrontLock, so no call
 * reaches a backend while it is being replaced. Failures from the remote side are logged, trigger
 * a rebuild, and come back as an ErrorCode.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.PC.SerialDomains.Cross;
using VALLATIA.PC.SerialDomains.Serial;

namespace VALLATIA.PC.SerialDomains.App
{
    public static class Controller
    {
        static Controller()
        {
            RegenSerialDomain();
        }

        private static readonly object FrontLock = new object();

        /// <summary>
        /// Holds the proxy to the controller inside SerialDomain, or the failure from creating it,
        /// and is replaced on each rebuild.
        /// </summary>
        private static CancellableFallible<VALLATIA.PC.SerialDomains.Serial.Controller> Backend;

        private static AppDomain SerialDomain;

        public static CancellableFallible<Unit> Flush(string portName)
        {
            return CrossDomain(c => c.Flush(portName)).Select(_ => Unit.Default);
        }

        public static CancellableFallible<int> Read(string portName, byte[] buffer, int offset, int count, int timeout)
        {
            // The bytes read come back in Item2 and are copied into the same range of the caller's
            // buffer. With offset 4 and count 8, bytes 4 through 11 are copied.
            return CrossDomain(c => c.Read(portName, buffer, offset, count, timeout)).Select(t =>
            {
                Buffer.BlockCopy(t.Item2, offset, buffer, offset, count);
                return t.Item1;
            });
        }

        /// <summary>
        /// Closes ports through the old backend, unloads the old domain, then creates a new domain
        /// and its backend. Errors in the first two steps are only logged, so a new domain is
        /// created either way.
        /// </summary>
        public static void RegenSerialDomain()
        {
            lock (FrontLock)
            {
                Logger.G("prelude");
                try
                {
                    // Not through "?.": its plain call skips Mono's proxy and runs in this domain.
                    if (Backend is Success<VALLATIA.PC.SerialDomains.Serial.Controller> backend)
                        backend.Value.ClosePorts();
                }
                catch (Exception e)
                {
                    Logger.I(e);
                }

                Logger.G("mid");
                try
                {
                    if (SerialDomain != null)
                    {
                        AppDomain.Unload(SerialDomain);
                    }
                }
                catch (Exception e)
                {
                    Logger.I(e);
                }

                SerialDomain = AppDomain.CreateDomain("Serial domain");
                // Any unhandled exception inside the serial domain triggers another rebuild.
                SerialDomain.UnhandledException += serialDomain_UnhandledException;
                Backend = CrossDomainUtils.CreateObject<VALLATIA.PC.SerialDomains.Serial.Controller>(SerialDomain);
                Logger.G("run");
            }
        }

        public static CancellableFallible<int> Write(string portName, byte[] buffer, int offset, int count, int timeout)
        {
            return CrossDomain(c => c.Write(portName, buffer, offset, count, timeout));
        }
        
        /// <summary>Writes a file to a given serial port.</summary>
        public static CancellableFallible<int> WriteFile(
            string portName,
            VALLATIA.Portable.Model.ToolUpdate.FileInfo file,
            int number,
            Action<int> update,
            bool log)
        {
            string filename = file.Filename;
            byte[] content = file.Contents;
            // Only the file's name and bytes are passed to the serial domain.
            return CrossDomain(c => c.WriteFile(portName, filename, content, number, log));
        }

        /// <summary>
        /// Runs an action on the backend under FrontLock and converts the remote result. Exceptions
        /// are mapped after the lock is released. IOException gives NoOutput, while cancellation,
        /// invalid-operation, remoting and unloaded-domain errors give Timeout. Each of these also
        /// rebuilds the domain.
        /// </summary>
        private static CancellableFallible<T> CrossDomain<T>(
            Func<VALLATIA.PC.SerialDomains.Serial.Controller, CrossDomainFallible<T>> innerAction)
        {
            try
            {
                try
                {
                    lock (FrontLock)
                    {
                        return Backend.SelectMany(e => innerAction(e).CrossDomain());
                    }
                }
                catch (AggregateException a)
                {
                    // A single wrapped exception is rethrown on its own so the typed catches below
                    // can match it. Several inner exceptions stay wrapped and are not caught here.
                    if (a.InnerExceptions.Count == 1)
                    {
                        throw a.InnerExceptions[0];
                    }

                    throw;
                }
            }
            catch (IOException e)
            {
                Logger.D(e);
                RegenSerialDomain();
                return ErrorCode.NoOutput;
            }
            catch (TaskCanceledException e)
            {
                Logger.D(e);
                RegenSerialDomain();
                return ErrorCode.Timeout;
            }
            catch (InvalidOperationException e)
            {
                Logger.D(e);
                RegenSerialDomain();
                return ErrorCode.Timeout;
            }
            catch (System.Runtime.Remoting.RemotingException e)
            {
                Logger.D(e);
                RegenSerialDomain();
                return ErrorCode.Timeout;
            }
            catch (AppDomainUnloadedException e)
            {
                Logger.D(e);
                RegenSerialDomain();
                return ErrorCode.Timeout;
            }
        }

        private static void serialDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            RegenSerialDomain();
        }
    }
}
