/*
 * Records whether a source has produced a value, and its latest value, then notifies the parent
 * without passing the value on. Errors and completion go to the parent too. Subscribe must run
 * before Dispose, since inner is set only there.
 */
using System;

namespace VALLATIA.Portable.View.Reactive
{
	internal sealed class MemorySubscription<T> : IObserver<T>, IDisposable
	{
		private readonly IObservable<T> observable;
		private readonly ITupleSubscription parent;
		private IDisposable inner;

		public MemorySubscription(IObservable<T> observable, ITupleSubscription parent)
		{
			this.observable = observable; ;
			this.parent = parent;
		}

		public bool Got { get; private set; } = false;

		public T Last { get; private set; } = default;

		public void Dispose() => inner.Dispose();
		public void OnCompleted() => parent.OnCompleted();
		public void OnError(Exception error) => parent.OnError(error);
		public void OnNext(T value)
		{
			Got = true;
			Last = value;

			parent.OnNext();
		}

		/// <summary>
		/// A source that emits on subscribe reaches the parent through OnNext before this returns.
		/// </summary>
		public void Subscribe() => inner = observable.Subscribe(this);
	}
}
