/*
 * Represents a cancelled result that records a call stack of file path and member name pairs,
 * filled in automatically by the compiler's caller-info attributes.
 */
using System.Runtime.CompilerServices;

namespace VALLATIA.Portable.ADT.Fallible
{
    public class Cancelled<T> : NonSuccess<T>
    {
        private Cancelled(ImmutableList.ImmutableList<(string path, string callerMember)> callStack) : base(callStack) { }
        private Cancelled(string path, string callerMember) : this(VALLATIA.Portable.ADT.ImmutableList.ImmutableList.Singleton((path, callerMember))) { }
        public static Cancelled<T> Init([CallerFilePath]string path = "", [CallerMemberName]string callerMember = "") => new Cancelled<T>(path, callerMember);
        /// <summary>
        /// Changing the value type keeps the result cancelled and adds the caller's path and member
        /// to the existing call stack.
        /// </summary>
        public override CancellableFallible<TOut> Cast<TOut>([CallerFilePath]string path = "", [CallerMemberName]string callerMember = "") => new Cancelled<TOut>((path, callerMember) + CallStack);
    }
}
