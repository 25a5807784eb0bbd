/*
 * Wraps an observable property so that notifications go through the supplied dispatcher, via a
 * view built once in the constructor, and reads and writes of Value also run inside that
 * dispatcher.
 */
using System;

using JetBrains.Annotations;

namespace VALLATIA.Portable.View.Reactive
{
    /// <summary>
    ///  Notified on mainthread
    /// </summary>
    public sealed class ThreadSafeWrapper<T> : IObservableProperty<T>
    {
        [NotNull] private readonly IObservableProperty<T> observableProperty;
        [NotNull] private readonly Action<Action>         dispatcher;
        [NotNull] private readonly IObservable<T>         wrapped;

        public ThreadSafeWrapper(
            [NotNull] IObservableProperty<T> observableProperty,
            [NotNull] Action<Action> dispatcher
        )
        {
            this.observableProperty = observableProperty;
            this.dispatcher = dispatcher;
            wrapped = ((IObservable<T>)this.observableProperty).ObserveWith(this.dispatcher);
        }

        public IDisposable Subscribe(IObserver<T> observer) { return wrapped.Subscribe(observer); }

        public T Value
        {
            get
            {
                var value = default(T);
                // The closure writes into the local, so the returned value is the property's only
                // if the dispatcher runs the action before returning; otherwise default(T) is
                // returned.
                dispatcher(() => value = observableProperty.Value);

                return value;
            }
            set
            {
                dispatcher(() => observableProperty.Value = value);
            }
        }
    }
}
