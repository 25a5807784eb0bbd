/*
 * Relays values from an observable to an observer paired with a view held only weakly. Each
 * delivery goes through a caller-supplied dispatcher that is handed the view. Once the view has
 * been collected, the next value disposes the underlying subscription instead of being delivered.
 */
using System;

namespace VALLATIA.Portable.View.Reactive
{
    public sealed class ObserveOnWithSubscription<TV, T> : IDisposable, IObserver<T>
        where TV : class
    {
        private readonly Action<TV, Action> dispatcher;
        private readonly IDisposable inner;
        private readonly IObserver<(TV view, T value)> observer;
        private readonly WeakReference<TV> weak;

        public ObserveOnWithSubscription(IObserver<(TV view, T value)> observer, IObservable<T> observable, TV weak,
            Action<TV, Action> dispatcher)
        {
            this.observer = observer;
            this.dispatcher = dispatcher;

            // The weak reference is set before subscribing because an observable may call OnNext
            // synchronously inside Subscribe, as ObservableProperty does.
            this.weak = new WeakReference<TV>(weak);

            inner = observable.Subscribe(this);
        }

        public void Dispose()
        {
            inner.Dispose();
        }

        /// <summary>
        /// Completion and errors bypass the dispatcher and reach the observer on the calling
        /// thread.
        /// </summary>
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
            TV target;
            if (weak.TryGetTarget(out target))
            {
                dispatcher.Invoke(target, () => { observer.OnNext((target, value)); });
            }
            else
            {
                Dispose();
            }
        }
    }
}
