using System.Runtime.CompilerServices;
using VALLATIA.Portable.ADT.ImmutableList;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.ADT.Fallible
{
    public sealed class Failed<T> : NonSuccess<T>
    {
        private Failed(string error, ErrorCode? code, ImmutableList<(string path, string callerMember)> callStack) : base(callStack)
        {
            Error = error;
            Code = code;
        }

        public Failed(string error, ErrorCode? code = null, [CallerFilePath]string path = "", [CallerMemberName]string callerMember = "")
            : this(error, code, (path, callerMember).Singleton()) { }

        public string Error { get; }

        public ErrorCode? Code { get; }

        public void Deconstruct(out string error, out ErrorCode? code)
        {
            error = Error;
            code = Code;
        }

        public override CancellableFallible<TOut> Cast<TOut>([CallerFilePath]string path = "", [CallerMemberName]string callerMember = "") =>
            new Failed<TOut>(Error, Code, (path, callerMember) + CallStack);

        public override string ToString() => $"Failed({Code}: {Error})";
    }
}
