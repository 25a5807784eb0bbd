using System;

namespace VALLATIA.Portable.View.Reactive
{
    /// <summary>
    /// Holds one source's latest value for a combined subscription. Got stays false until the first
    /// value, so the parent can wait until every source has produced one.
    /// </summary>
    sealed class MemorySubscription<T> : IObserver<T>, IDisposable
    {
        private readonly IObservable<T> observable;
        private readonly ITupleSubscription parent;

        private IDisposable inner;

        public MemorySubscription(IObservable<T> observable, ITupleSubscription parent)
        {
            this.observable = observable;
            this.parent = parent;
        }

        public bool Got { get; private set; }
        public T Last { get; private set; }

        public void Dispose()
        {
            // Subscribe must have been called first; otherwise inner is null and this throws.
            this.inner.Dispose();
        }

        public void OnCompleted()
        {
            parent.OnCompleted();
        }

        public void OnError(Exception error)
        {
            parent.OnError(error);
        }

        public void OnNext(T value)
        {
            this.Got = true;
            this.Last = value;
            parent.OnNext();
        }

        /// <summary>
        /// Kept apart from the constructor so the parent can build every member before any source
        /// starts publishing into it.
        /// </summary>
        public void Subscribe()
        {
            this.inner = observable.Subscribe(this);
        }
    }
}
