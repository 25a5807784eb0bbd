using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using VALLATIA.Portable.Extensions;

namespace VALLATIA.Portable.View.Reactive
{
    public static class ObservableExtensions
    {
        #region CombineLatest

        /// <summary>
        /// Emits the selector's result for the latest pair of values from the two sources.
        /// </summary>
        public static IObservable<TResult> CombineLatest<TFirst, TSecond, TResult>(this IObservable<TFirst> first, IObservable<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
        {
            return Observable.Create((IObserver<TResult> observer) =>
            {
                return new TupleSubscription<TFirst, TSecond, TResult>(observer, first, second, (l, r) => observer.OnNext(resultSelector(l, r)));
            });
        }

        public static IObservable<TResult> CombineLatest<TFirst, TSecond, TThird, TResult>(this IObservable<TFirst> first, IObservable<TSecond> second, IObservable<TThird> third, Func<TFirst, TSecond, TThird, TResult> resultSelector)
        {

            return Observable.Create((IObserver<TResult> observer) =>
            {
                return new TupleSubscription<TFirst, TSecond, TThird, TResult>(observer, first, second, third, (l, m, r) => observer.OnNext(resultSelector(l, m, r)));
            });
        }

        /// <summary>
        /// The latest values of four sources as one tuple, once each has produced one.
        /// </summary>
        public static IObservable<(TFirst, TSecond, TThird, TFourth)> CombineLatest<TFirst, TSecond, TThird, TFourth>(this IObservable<TFirst> first, IObservable<TSecond> second, IObservable<TThird> third, IObservable<TFourth> fourth)
        {
            return first.CombineLatest(second, third, (l, m, r) => (l, m, r)).CombineLatest(fourth, (t, f) => (t.Item1, t.Item2, t.Item3, f));
        }

        #endregion

        /// <summary>
        /// Follows the source that the latest value of the first one selects.
        /// </summary>
        public static IObservable<TOut> SelectMany<T1, T2, TOut>(this IObservable<T1> first, Func<T1, IObservable<T2>> inner, Func<T1, T2, TOut> outer)
        {
            return Observable.Create((IObserver<TOut> observer) => new SelectManySubscription<T1, T2, TOut>(observer, first, inner, outer));
        }

        #region Awaitable

        /// <summary>
        /// Lets an observable be awaited: the task finishes with the first value, is cancelled on
        /// completion, and faults on error.
        /// </summary>
        public static TaskAwaiter<T> GetAwaiter<T>(this IObservable<T> observable)
        {
            var source = new TaskCompletionSource<T>();
            var observer = new OneShotObserver<T>(source);
            var subscription = observable.Subscribe(observer);

            // A source that publishes during Subscribe has already completed the task, so the
            // setter disposes the subscription at once instead of storing it.
            observer.Disposable = subscription;

            return source.Task.GetAwaiter();
        }

        sealed class OneShotObserver<T> : IObserver<T>
        {
            private readonly TaskCompletionSource<T> source;
            private IDisposable disposable;
            private readonly object mainLock = new object();

            public OneShotObserver(TaskCompletionSource<T> source)
            {
                this.source = source;
            }

            public IDisposable Disposable
            {
                set
                {
                    lock (mainLock)
                    {
                        // IsCompleted is already true for cancelled and faulted tasks, so the
                        // first check covers all three.
                        if (source.Task.IsCompleted || source.Task.IsCanceled || source.Task.IsFaulted)
                        {
                            value.Dispose();
                        }
                        else
                        {
                            disposable = value;
                        }
                    }
                }
            }

            public void OnCompleted()
            {
                source.TrySetCanceled();
            }

            public void OnError(Exception error)
            {
                source.TrySetException(error);
            }

            public void OnNext(T value)
            {
                lock (mainLock)
                {
                    // Only the first value wins; later values just clear the stored subscription.
                    if (source.TrySetResult(value))
                    {
                        disposable?.Dispose();
                    }

                    disposable = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Suppresses only consecutive duplicates, e.g. 1,1,2,1 gives 1,2,1. The first and last
        /// flags are shared by every subscriber of the returned observable, so separate subscribers
        /// affect each other.
        /// </summary>
        public static IObservable<T> Distinct<T>(this IObservable<T> observable)
        {
            bool first = true;
            T last = default(T);

            return observable.Where(next =>
            {
                var yield = first || !Equals(last, next);
                first = false;
                last = next;
                return yield;
            });
        }

        /// <summary>
        /// List version comparing contents element by element; it keeps a reference to the previous
        /// list, so changing that list after it was emitted changes what the next value is compared
        /// with.
        /// </summary>
        public static IObservable<List<T>> Distinct<T>(this IObservable<List<T>> observable)
            where T : IEquatable<T>
        {
            bool first = true;
            var last = new List<T>();

            return observable.Where(next =>
            {
                var yield = first || !last.ArrayEquals(next);
                first = false;
                last = next;
                return yield;
            });
        }

        public static IDisposable Link<T>(this IObservable<T> observable, Action<T> action)
        {
            return observable.Subscribe(new SimpleObserver<T>(action));
        }

        public static IDisposable Link<TLeft, TRight>(this IObservable<(TLeft left, TRight right)> observable, Action<TLeft, TRight> action)
        {
            return observable.Subscribe(new SimpleObserver<(TLeft, TRight)>(t => action(t.Item1, t.Item2)));
        }

        public static IDisposable Link<TLeft, TMid, TRight>(this IObservable<(TLeft left, TMid mid, TRight right)> observable, Action<TLeft, TMid, TRight> action)
        {
            return observable.Subscribe(new SimpleObserver<(TLeft, TMid, TRight)>(t => action(t.Item1, t.Item2, t.Item3)));
        }

        public static IDisposable Link<T1, T2, T3, T4>(this IObservable<(T1, T2, T3, T4)> observable, Action<T1, T2, T3, T4> action)
        {
            return observable.Subscribe(new SimpleObserver<(T1, T2, T3, T4)>(t => action(t.Item1, t.Item2, t.Item3, t.Item4)));
        }

        public static IDisposable Link<T>(this IObservable<T> observable, IProperty<T> property)
        {
            return observable.Subscribe(new SimpleObserver<T>(value => property.Value = value));
        }

        /// <summary>
        /// Each value is written to the properties in array order.
        /// </summary>
        public static IDisposable Link<T>(this IObservable<T> observable, params IProperty<T>[] properties)
        {
            return observable.Subscribe(new SimpleObserver<T>(value =>
            {
                foreach (var property in properties)
                    property.Value = value;
            }));
        }

        public static IDisposable Link<T>(this IObservable<T> observable, IEnumerable<IProperty<T>> properties)
        {
            return observable.Subscribe(new SimpleObserver<T>(value =>
            {
                foreach (var property in properties)
                    property.Value = value;
            }));
        }

        /// <summary>
        /// The contramap ignores the source value and inverts the new one, so writing true stores
        /// false.
        /// </summary>
        public static IObservableProperty<bool> Not(this IObservableProperty<bool> observable)
        {
            return observable.Select(
                v => !v,
                (_, v) => !v);
        }

        public static IObservable<bool> Not(this IObservable<bool> observable)
        {
            return observable.Select(v => !v);
        }

        public static IProperty<bool> Not(this IProperty<bool> property)
        {
            return property.Select(v => !v, v => !v);
        }

        public static IObservable<(TV control, T value)> ObserveOn<TV, T>(this IObservable<T> observable, TV control)
            where TV : IObservableControl<TV>
        {
#pragma warning disable RECS0029 // Warns about property or indexer setters and event adders or removers that do not use the value parameter
            return control.ObserveOn(observable);
#pragma warning restore RECS0029 // Warns about property or indexer setters and event adders or removers that do not use the value parameter
        }

        public static IObservable<(TV control, T value)> ObserveOnWith<TV, T>(this IObservable<T> observable, TV control, Action<TV, Action> dispatcher)
            where TV : class
        {
#pragma warning disable RECS0029 // Warns about property or indexer setters and event adders or removers that do not use the value parameter
            return Observable.Create<(TV, T)>(observer => new ObserveOnWithSubscription<TV, T>(observer, observable, control, dispatcher));
#pragma warning restore RECS0029 // Warns about property or indexer setters and event adders or removers that do not use the value parameter
        }

        public static IObservable<T> ObserveWith<T>(this IObservable<T> observable, Action<Action> dispatcher)
        {
            return Observable.Create<T>(
                observer => observable.Link(v =>
                {
                    dispatcher(() => observer.OnNext(v));
                }));
        }

        public static IObservableProperty<T> ObserveWith<T>(this IObservableProperty<T> observable, Action<Action> dispatcher)
        {
            return new ThreadSafeWrapper<T>(observable, dispatcher);
        }

        /// <summary>
        /// Writes only when the value really changes, which avoids change notifications for no-op
        /// updates. A null result from the selector would throw on Equals.
        /// </summary>
        public static void Modify<T>(this IProperty<T> property, Func<T, T> selector)
            where T : IEquatable<T>
        {
            var original = property.Value;
            var selected = selector(original);

            if (!selected.Equals(original))
            {
                property.Value = selected;
            }
        }

        /// <summary>
        /// Always writes, even when the value is unchanged.
        /// </summary>
        public static void UnsafeModify<T>(this IProperty<T> property, Func<T, T> selector)
        {
            var original = property.Value;
            var selected = selector(original);

            property.Value = selected;
        }

        public static IObservableProperty<TOut> Select<TIn, TOut>(this IObservableProperty<TIn> observable, Func<TIn, TOut> map, Func<TIn, TOut, TIn> contramap)
            where TIn : IEquatable<TIn>
        {
            return new SelectObservableProperty<TIn, TOut>(observable, map, contramap);
        }

        /// <summary>
        /// The subscription returned by Link is discarded, so the cache stays linked to the source
        /// for as long as the source keeps it.
        /// </summary>
        public static IObservableProperty<T> Cache<T>(this IObservable<T> observable, T initialValue)
        {
            var result = new ObservableProperty<T>(initialValue);
            observable.Link(result);
            return result;
        }

        public static IProperty<TOut> Select<TIn, TOut>(this IProperty<TIn> property, Func<TIn, TOut> map, Func<TOut, TIn> contramap)
        {
            return Reactive.Property.Create(
                get: () => map(property.Value),
                set: value => property.Value = contramap(value));
        }

        public static IObservable<TOut> Select<T, TOut>(this IObservable<T> observable, Func<T, TOut> selector)
        {
            return new Observable<TOut>(observer => new FilterSubscription<T, TOut>(observer, observable,
                value => observer.OnNext(selector(value))));
        }

        public static IObservableReadOnlyProperty<TOut> Select<T, TOut>(this IObservableReadOnlyProperty<T> observable, Func<T, TOut> selector)
        {
            // The cache starts from the current mapped value; the Link is never disposed.
            var result = new ObservableProperty<TOut>(selector(observable.Value));
            ((IObservable<T>)observable).Select(selector).Link(result);
            return result;
        }

        public static IObservable<TOut> Select<T1, T2, TOut>(this IObservable<Tuple<T1, T2>> observable,
            Func<T1, T2, TOut> selector)
        {
            return new Observable<TOut>(observer => new FilterSubscription<Tuple<T1, T2>, TOut>(observer, observable,
                value => observer.OnNext(selector(value.Item1, value.Item2))));
        }

        public static IObservable<TOut> Select<T1, T2, T3, TOut>(this IObservable<Tuple<T1, T2, T3>> observable,
            Func<T1, T2, T3, TOut> selector)
        {
            return new Observable<TOut>(observer => new FilterSubscription<Tuple<T1, T2, T3>, TOut>(observer, observable,
                value => observer.OnNext(selector(value.Item1, value.Item2, value.Item3))));
        }

        /// <summary>
        /// Completes with the first value not equal to differentFrom. Sources that publish on
        /// subscribe can complete this immediately, and the link is disposed after the await.
        /// </summary>
        public static async Task<T> WaitForChangeAsync<T>(this IObservable<T> observable, T differentFrom)
            where T : class
        {
            var source = new TaskCompletionSource<T>();

            using (observable.Link(v =>
            {
                if (!Equals(v, differentFrom))
                {
                    source.TrySetResult(v);
                }
            }))
            {
                return await source.Task;
            }
        }

        public static async Task<T?> WaitForChangeAsync<T>(this IObservable<T?> observable, T? differentFrom)
            where T : struct
        {
            var source = new TaskCompletionSource<T?>();

            using (observable.Link(v =>
            {
                if (!Equals(v, differentFrom))
                {
                    source.TrySetResult(v);
                }
            }))
            {
                return await source.Task;
            }
        }

        /// <summary>
        /// Values that fail the predicate are dropped; errors and completion still pass through.
        /// </summary>
        public static IObservable<T> Where<T>(this IObservable<T> observable, Func<T, bool> predicate)
        {
            return Observable.Create<T>(observer => new FilterSubscription<T, T>(observer, observable,
                value =>
                {
                    if (predicate(value))
                        observer.OnNext(value);
                }));
        }
    }
}
