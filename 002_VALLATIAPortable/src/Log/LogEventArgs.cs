using System;
using VALLATIA.Portable.Extensions;

namespace VALLATIA.Portable.Log
{
    public sealed class LogEventArgs : EventArgs
    {
        public LogEventArgs(LogLevel level, LogTag? tag, ErrorCode? errorCode, string message, Exception exception)
        {
            Time = DateTime.Now;
            Level = level;
            Tag = tag;
            ErrorCode = errorCode;
            Exception = exception;
            Message = message ?? exception?.Message;
        }

        public DateTime Time { get; }

        public LogLevel Level { get; }

        public LogTag? Tag { get; }

        public ErrorCode? ErrorCode { get; }

        public string Message { get; }

        public Exception Exception { get; }

        public override string ToString() =>
            string.Format(LogExtensions.LogFormatString, $"{Time:HH:mm:ss.fff}", Level, Tag, ErrorCode, Message)
            + (Exception == null ? string.Empty : Environment.NewLine + Exception);
    }

    public sealed class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception) => Exception = exception;

        public Exception Exception { get; }
    }
}
