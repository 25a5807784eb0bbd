using System.Runtime.CompilerServices;

namespace VALLATIA.Portable.ADT.Fallible
{
    /// <summary>
    /// A failure or a cancellation. The call stack records where it was made and every place it
    /// was cast on its way up, newest first.
    /// </summary>
    public abstract class NonSuccess<T> : CancellableFallible<T>
    {
        protected NonSuccess(ImmutableList.ImmutableList<(string path, string callerMember)> callStack) => CallStack = callStack;

        public ImmutableList.ImmutableList<(string path, string callerMember)> CallStack { get; }

        public abstract CancellableFallible<TOut> Cast<TOut>([CallerFilePath]string path = "", [CallerMemberName]string callerMember = "");
    }
}
