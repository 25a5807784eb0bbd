using System;
using System.Runtime.CompilerServices;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.ADT.Fallible
{
    /// <summary>
    /// Carries a failure through code that throws, to be turned back into a
    /// <see cref="Failed{T}"/> where it is caught.
    /// </summary>
    public class FailureException : Exception
    {
        public FailureException(ErrorCode code, string message) : base(message) => Code = code;

        public FailureException(ErrorCode code, Exception inner) : base(inner?.Message, inner) => Code = code;

        public ErrorCode Code { get; }

        public CancellableFallible<T> ToCancellableFallible<T>([CallerFilePath]string path = "", [CallerMemberName]string callerMember = "") =>
            new Failed<T>(Message, Code, path, callerMember);
    }
}
