using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Log
{
    /// <summary>
    /// The application's log. Every entry raises <see cref="Logging"/>; messages meant for the
    /// user (<see cref="W(ErrorCode, string)"/>) raise <see cref="UserLogging"/> instead, whose
    /// handlers are awaited.
    /// </summary>
    public static partial class Logger
    {
        public static event EventHandler<LogEventArgs> Logging;

        public static event AsyncEventHandler<LogEventArgs> UserLogging;

        /// <summary>
        /// A trace line for following the flow while developing, with the member it comes from.
        /// </summary>
        public static void G(string message = null, [CallerMemberName] string member = "") => Log(LogLevel.Silly, null, null, $"{member}: {message}");

        public static void D(string message) => Log(LogLevel.Debug, null, null, message);

        public static void D(Exception exception) => Log(LogLevel.Debug, null, null, null, exception);

        public static void D(LogTag tag, string message) => Log(LogLevel.Debug, tag, null, message);

        public static void D(LogTag tag, Exception exception) => Log(LogLevel.Debug, tag, null, null, exception);

        public static void V(string message) => Log(LogLevel.Verbose, null, null, message);

        public static void V(LogTag tag, string message) => Log(LogLevel.Verbose, tag, null, message);

        public static void I(string message) => Log(LogLevel.Info, null, null, message);

        public static void I(Exception exception) => Log(LogLevel.Info, null, null, null, exception);

        public static void I(LogTag tag, string message) => Log(LogLevel.Info, tag, null, message);

        public static void I(LogTag tag, Exception exception) => Log(LogLevel.Info, tag, null, null, exception);

        /// <summary>
        /// A warning the user is shown; the returned task ends when every handler has.
        /// </summary>
        public static Task W(ErrorCode code, string message) => LogUserAsync(new LogEventArgs(LogLevel.Warning, null, code, message, null));

        public static Task E(string message) => E(null, null, message);

        public static Task E(Exception exception) => E(null, null, null, exception);

        public static Task E(LogTag tag, Exception exception) => E(tag, null, null, exception);

        public static Task E(ErrorCode? code, string message) => E(null, code, message);

        public static Task E(ErrorCode code, Exception exception) => E(null, code, null, exception);

        public static Task E(LogTag? tag, ErrorCode? code, string message) => E(tag, code, message, null);

        private static Task E(LogTag? tag, ErrorCode? code, string message, Exception exception)
        {
            Log(LogLevel.Error, tag, code, message, exception);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Logs a value under a name and hands it on, so it can be traced inside an expression.
        /// </summary>
        public static T Trace<T>(T value, string name, LogLevel level)
        {
            Log(level, null, null, $"{name}: {value}");
            return value;
        }

        private static void Log(LogLevel level, LogTag? tag, ErrorCode? code, string message, Exception exception = null)
        {
            try
            {
                Logging?.Invoke(null, new LogEventArgs(level, tag, code, message, exception));
            }
            catch
            {
                // dropped log
            }
        }

        private static async Task LogUserAsync(LogEventArgs args)
        {
            var handlers = UserLogging;
            if (handlers == null)
                return;
            foreach (AsyncEventHandler<LogEventArgs> handler in handlers.GetInvocationList())
            {
                try
                {
                    await handler(null, args);
                }
                catch
                {
                    // dropped log
                }
            }
        }
    }
}
