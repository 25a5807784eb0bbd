/*
 * Routes serial-port operations, by port name, to a controller object that lives in a separate
 * AppDomain, so a failing port can be recovered by discarding the whole domain and building a new
 * one. Every public call goes through CrossDomain and CatchingAndLocked, which hold FrontLock for
 * the call and rebuild the domain when known exceptions occur. Backend and SerialDomain are shared
 * static state that only RegenSerialDomain replaces, and the static constructor builds the first
 * domain.
 */
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.ADT.Structured;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.SerialDomains.Cross;
using VALLATIA.SerialDomains.Serial;
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Threading.Tasks;
using FileInfo = VALLATIA.Portable.Model.ToolUpdate.FileInfo;

namespace VALLATIA.SerialDomains.App
{
    public static class Controller
    {
        /// <summary>
        /// Both backend calls and domain rebuilds take this lock, so no call runs against a domain
        /// that is being unloaded and replaced.
        /// </summary>
        private static readonly object FrontLock;
        private static Fallible<Serial.Controller> Backend;
        private static AppDomain SerialDomain;

        static Controller()
        {
            FrontLock = new object();
            RegenSerialDomain();
        }

        public static Fallible<Unit> Flush(string portName)
            => CrossDomain(c => c.Flush(portName)).Select(success => Unit.Instance);

        public static Fallible<int> Read(string portName, byte[] buffer, int offset, int count, int timeout)
            => CrossDomain(c => c.Read(portName, buffer, offset, count, timeout))
                .Select(t => t.Item1.InjectCode(() => Buffer.BlockCopy(t.Item2, offset, buffer, offset, count)));

        public static Fallible<int> Write(string portName, byte[] buffer, int offset, int count, int timeout)
            => CrossDomain(c => c.Write(portName, buffer, offset, count, timeout)).Select(t => t);

        public static Fallible<int> WriteFile(string portName, FileInfo file, int number, Action<int> update, bool log)
        {
            // Only the name and contents are taken from the file, so just these values cross into
            // the serial domain.
            var filename = file.Filename;
            var content = file.Contents;

            return CrossDomain(c => c.WriteFile(portName, filename, content, number, log))
                .Select(t => t);
        }

        private static Fallible<T> CatchingAndLocked<T>(Func<Serial.Controller, Fallible<T>> innerAction)
        {
            try
            {
                try
                {
                    lock (FrontLock)
                    {
                        return Backend.Select(innerAction);
                    }
                }
                catch (AggregateException exception)
                {
                    // A single wrapped exception is unwrapped and rethrown so the catch clauses
                    // below can match its real type. When there are several inner exceptions, the
                    // AggregateException escapes to the caller unchanged.
                    if (exception.InnerExceptions.Count == 1)
                    {
                        throw exception.InnerException;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            catch (IOException exception)
            {
                // Each handled exception is logged and the domain is rebuilt so the next call
                // starts fresh. IOException maps to a closed-port code and every other handled
                // type to a read-timeout code.
                Logger.D(LogTag.AppController, exception);

                RegenSerialDomain();

                return ErrorCode.SERIAL_PORT_CLOSED;
            }
            catch (TaskCanceledException exception)
            {
                Logger.D(LogTag.AppController, exception);

                RegenSerialDomain();

                return ErrorCode.SERIAL_PORT_TIMEOUT_READ;
            }
            catch (InvalidOperationException exception)
            {
                Logger.D(LogTag.AppController, exception);

                RegenSerialDomain();

                return ErrorCode.SERIAL_PORT_TIMEOUT_READ;
            }
            catch (RemotingException exception)
            {
                Logger.D(LogTag.AppController, exception);

                RegenSerialDomain();

                return ErrorCode.SERIAL_PORT_TIMEOUT_READ;
            }
            catch (AppDomainUnloadedException exception)
            {
                Logger.D(LogTag.AppController, exception);

                RegenSerialDomain();

                return ErrorCode.SERIAL_PORT_TIMEOUT_READ;
            }
        }

        private static Fallible<T> CrossDomain<T>(Func<Serial.Controller, CrossDomainFallible<T>> action)
        {
            // The action's cross-domain result is unwrapped by CrossDomainUtils.CrossDomain inside
            // the lock and exception handling, giving a plain Fallible.
            return CatchingAndLocked(controller => 
                CrossDomainUtils.CrossDomain(action(controller)).Select(mid => mid));
        }

        public static void RegenSerialDomain()
        {
            lock (FrontLock)
            {
                Logger.G("prelude");
                try
                {
                    // The old backend's ports are closed first. A failure here is logged and
                    // ignored so the domain is still replaced.
                    Backend.Where(c => c != null).SelectAction(c => c.ClosePorts());
                }
                catch (Exception exception)
                {
                    Logger.I(LogTag.AppController, exception);

                    // Ignore exceptions with closing ports.
                }
                Logger.G("mid");
                try
                {
                    if (SerialDomain != null)
                    {
                        // A failing unload is swallowed as well, so creation of the new domain
                        // still goes ahead.
                        AppDomain.Unload(SerialDomain);
                    }
                }
                catch (Exception exception)
                {
                    Logger.I(LogTag.AppController, exception);

                    // Ignore exceptions with unloading domain.
                }

                SerialDomain = AppDomain.CreateDomain("Serial domain");

                SerialDomain.UnhandledException += serialDomain_UnhandledException;

                Backend = CrossDomainUtils.CreateObject<Serial.Controller>(SerialDomain, null);
                Logger.G("run");
            }
        }

        private static void serialDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            RegenSerialDomain();
        }
    }
}
