using System;

namespace VALLATIA.Portable.View.Reactive
{
    static class EventObservable
    {
        /// <summary>
        /// Builds an observable that re-reads func each time the plain Action callback fires; the
        /// callback is passed through unchanged.
        /// </summary>
        public static IObservable<T> Create<T>(Func<T> func, Action<Action> subscribe, Action<Action> unsubscribe)
        {
            return new EventObservable<T, Action>(
                fetch: func,
                subscribe: subscribe,
                unsubscribe: unsubscribe,
                wrapper: a => a);
        }

        /// <summary>
        /// Adapts an EventHandler event: sender and arguments are ignored, and the value is re-read
        /// through func.
        /// </summary>
        public static IObservable<T> Create<T>(Func<T> func, Action<System.EventHandler> subscribe, Action<System.EventHandler> unsubscribe)
        {
            return new EventObservable<T, System.EventHandler>(
                fetch: func,
                subscribe: subscribe,
                unsubscribe: unsubscribe,
                wrapper: new Func<Action, System.EventHandler>(
                    a => new System.EventHandler(
                       (sender, e) => a())));
        }

        /// <summary>
        /// Same as the EventHandler overload but for EventHandler&lt;TA&gt;; the event arguments
        /// are discarded, not forwarded.
        /// </summary>
        public static IObservable<T> Create<T, TA>(Func<T> func, Action<System.EventHandler<TA>> subscribe, Action<System.EventHandler<TA>> unsubscribe)
        {
            return new EventObservable<T, System.EventHandler<TA>>(
                fetch: func,
                subscribe: subscribe,
                unsubscribe: unsubscribe,
                wrapper: new Func<Action, System.EventHandler<TA>>(
                    a => new System.EventHandler<TA>(
                        (sender, e) => a())));
        }
    }

    /// <summary>
    /// Turns an event plus a getter into an observable. Each subscription hooks its own handler,
    /// pushes the current value at once, and disposing unhooks exactly that handler.
    /// </summary>
    sealed class EventObservable<T, TH> : IObservable<T>
    {
        readonly Func<T> fetch;
        readonly Action<TH> subscribe;
        readonly Action<TH> unsubscribe;
        readonly Func<Action, TH> wrapper;

        public EventObservable(Func<T> fetch, Action<TH> subscribe, Action<TH> unsubscribe, Func<Action, TH> wrapper)
        {
            this.fetch = fetch;
            this.subscribe = subscribe;
            this.unsubscribe = unsubscribe;
            this.wrapper = wrapper;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // A getter that throws goes to OnError and skips OnNext for that firing; the
            // subscription stays hooked, so later events can still deliver values.
            Action publish = () =>
            {
                T t = default(T);
                bool r = false;
                try
                {
                    t = fetch();
                    r = true;
                }
                catch (Exception ex)
                {
                    observer.OnError(ex);
                }

                if (r) observer.OnNext(t);
            };
            // The same wrapped delegate instance must be passed to both subscribe and unsubscribe,
            // or removal from the event would not match the added handler.
            var received = wrapper(publish);

            // Hooking before the first publish means a change raised between the two steps is not
            // lost, though the observer may then see the value twice.
            subscribe(received);
            publish();
            return new Subscription(() => unsubscribe(received));
        }

        sealed class Subscription : IDisposable
        {
            readonly Action unsubscribe;

            public Subscription(Action unsubscribe)
            {
                this.unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                unsubscribe();
            }
        }
    }
}
