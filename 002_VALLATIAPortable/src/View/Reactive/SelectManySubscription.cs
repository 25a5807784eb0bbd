/*
 * Turns each value from the first source into an inner observable chosen by inner, and forwards
 * every inner value, combined with its triggering outer value, to the observer; Dispose ends both
 * subscriptions, then completes the observer.
 */
using System;

using JetBrains.Annotations;

namespace VALLATIA.Portable.View.Reactive
{
    public sealed class SelectManySubscription<T1, T2, TOut> : IDisposable
    {
        [NotNull] private readonly IDisposable firstSub;
        [CanBeNull] private IDisposable secondSub;
        [NotNull] private readonly IObserver<TOut> observer;

        public SelectManySubscription(
            [NotNull] IObserver<TOut> observer,
            [NotNull] IObservable<T1> first,
            [NotNull] Func<T1, IObservable<T2>> inner,
            [NotNull] Func<T1, T2, TOut> outer
            )
        {
            this.observer = observer;
            firstSub = first.Link(
                x =>
                {
                    var b = inner(x);
                    // Dropping the previous inner subscription first means only the latest inner
                    // source feeds the observer.
                    secondSub?.Dispose();
                    secondSub = b.Link(y => observer.OnNext(@outer(x, y)));
                });
        }

        public void Dispose()
        {
            firstSub.Dispose();
            secondSub?.Dispose();
            observer.OnCompleted();
        }
    }
}
