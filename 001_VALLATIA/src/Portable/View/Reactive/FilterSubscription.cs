using System;

namespace VALLATIA.Portable.View.Reactive
{
    /// <summary>
    /// Forwards errors and completion unchanged to the downstream observer and routes each value
    /// through onNext, which decides what, if anything, is passed on.
    /// </summary>
    public sealed class FilterSubscription<T, TOut> : IDisposable, IObserver<T>
    {
        private readonly IObserver<TOut> observer;
        private readonly IDisposable inner;
        private readonly Action<T> onNext;

        public FilterSubscription(IObserver<TOut> observer, IObservable<T> observable, Action<T> onNext)
        {
            this.observer = observer;
            this.onNext = onNext;

            // Subscribes inside the constructor, so a source that publishes on subscribe calls
            // onNext before the constructor returns.
            this.inner = observable.Subscribe(this);
        }

        public void Dispose()
        {
            inner.Dispose();
        }

        public void OnCompleted()
        {
            observer.OnCompleted();
        }

        public void OnError(Exception error)
        {
            observer.OnError(error);
        }

        public void OnNext(T value)
        {
            onNext(value);
        }
    }
}
