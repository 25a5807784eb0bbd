/*
 * Combines two or three observables into one callback. Each source is wrapped in a
 * MemorySubscription that reports back to this object. OnNext takes no value; it invokes the
 * callback with every source's Last, but only once all of them report Got. Completion and errors
 * go to the observer, while values go only to the callback. After OnCompleted, further OnNext
 * calls are ignored, and disposing releases every source.
 */
using System;

// ReSharper disable once CheckNamespace
namespace VALLATIA.Portable.View.Reactive
{
    internal sealed class TupleSubscription<TL, TR, TOut> : ITupleSubscription, IDisposable
    {
        private readonly MemorySubscription<TL> left;
        private readonly IObserver<TOut> observer;
        private readonly Action<TL, TR> onNext;
        private readonly MemorySubscription<TR> right;

        private bool completed;

        public TupleSubscription(
            IObserver<TOut> observer,
            IObservable<TL> left,
            IObservable<TR> right,
            Action<TL, TR> onNext)
        {
            this.observer = observer;
            this.onNext = onNext;
            // All wrappers are built before any Subscribe call because a source may emit
            // synchronously while subscribing, and OnNext reads every wrapper field.
            this.left = new MemorySubscription<TL>(left, this);
            this.right = new MemorySubscription<TR>(right, this);

            this.left.Subscribe();
            this.right.Subscribe();
        }

        public void Dispose()
        {
            left.Dispose();
            right.Dispose();
        }

        public void OnNext()
        {
            if (completed)
            {
                return;
            }

            // Example: while left.Got is true and right.Got is still false, nothing fires. Once
            // both are true, each call passes the current Last of both sides.
            if (left.Got && right.Got)
            {
                // ReSharper disable once PossibleInvalidOperationException
                onNext.Invoke(left.Last, right.Last);
            }
        }

        public void OnCompleted()
        {
            observer.OnCompleted();
            // Errors never set this flag, so the callback can keep firing after OnError.
            completed = true;
        }

        public void OnError(Exception error)
        {
            observer.OnError(error);
        }
    }

    /// <summary>
    /// Three-source form with the same rules, which also waits on middle.
    /// </summary>
    internal sealed class TupleSubscription<TL, TM, TR, TOut> : ITupleSubscription, IDisposable
    {
        private readonly MemorySubscription<TL> left;
        private readonly MemorySubscription<TM> middle;
        private readonly IObserver<TOut> observer;
        private readonly Action<TL, TM, TR> onNext;
        private readonly MemorySubscription<TR> right;

        private bool completed;

        public TupleSubscription(
            IObserver<TOut> observer,
            IObservable<TL> left,
            IObservable<TM> middle,
            IObservable<TR> right,
            Action<TL, TM, TR> onNext)
        {
            this.observer = observer;
            this.onNext = onNext;
            this.left = new MemorySubscription<TL>(left, this);
            this.middle = new MemorySubscription<TM>(middle, this);
            this.right = new MemorySubscription<TR>(right, this);

            this.left.Subscribe();
            this.middle.Subscribe();
            this.right.Subscribe();
        }

        public void Dispose()
        {
            left.Dispose();
            middle.Dispose();
            right.Dispose();
        }

        public void OnNext()
        {
            if (completed)
            {
                return;
            }

            if (left.Got && middle.Got && right.Got)
            {
                // ReSharper disable once PossibleInvalidOperationException
                onNext.Invoke(left.Last, middle.Last, right.Last);
            }
        }

        public void OnCompleted()
        {
            observer.OnCompleted();
            completed = true;
        }

        public void OnError(Exception error)
        {
            observer.OnError(error);
        }
    }
}
