/*
 * Replaces only the error outcome of a flow with the selector's task, converted to AsyncFlow<T>;
 * success and the two other outcomes return the input flow itself.
 */
namespace VALLATIA.Shared.Extensions.Async
{
	using Portable;
	using System;
	using System.Diagnostics;
	using System.Threading.Tasks;

	public static class AsyncFlowExtensions
	{
		[DebuggerStepThrough]
		[DebuggerHidden]
		public static AsyncFlow<T> SelectError<T>(
			this AsyncFlow<T> input,
			Func<string, Portable.Log.ErrorCode?, Task<Portable.ADT.Fallible.CancellableFallible<T>>> selector)
			=> input.Select(
				ok => input,
				(error, code) => (AsyncFlow<T>)selector(error, code),
				() => input,
				() => input);
	}
}
