/*
 * Presents a two-way projection of another observable property. Reads and subscriptions go through
 * map. Writes go back through contramap, which combines the current source value with the new
 * projected value.
 */
using System;

// ReSharper disable once CheckNamespace
namespace VALLATIA.Portable.View.Reactive
{
    public sealed class SelectObservableProperty<TIn, TOut> : IObservableProperty<TOut>
        where TIn : IEquatable<TIn>
    {
        private readonly Func<TIn, TOut, TIn> contramap;
        private readonly Func<TIn, TOut> map;

        private readonly IObservableProperty<TIn> observable;

        public SelectObservableProperty(
            IObservableProperty<TIn> observable,
            Func<TIn, TOut> map,
            Func<TIn, TOut, TIn> contramap)
        {
            this.observable = observable;
            this.map = map;
            this.contramap = contramap;
        }

        public TOut Value
        {
            get { return map.Invoke(observable.Value); }
            // Example: with map x => x * 2 and contramap (old, v) => v / 2 on ints, setting 10
            // stores 5 and reads back 10. Setting 7 stores 3 and reads back 6.
            set { observable.Modify(m => contramap.Invoke(m, value)); }
        }

        public IDisposable Subscribe(IObserver<TOut> observer)
        {
            return observable.Select(map).Subscribe(observer);
        }
    }

    /// <summary>
    /// Observer that forwards values to a delegate and ignores completion and errors.
    /// </summary>
    public sealed class SimpleObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;

        public SimpleObserver(Action<T> onNext)
        {
            this.onNext = onNext;
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }

        public void OnNext(T value)
        {
            onNext.Invoke(value);
        }
    }
}
