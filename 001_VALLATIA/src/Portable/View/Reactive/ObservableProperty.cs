using System;

namespace VALLATIA.Portable.View.Reactive
{
    public static class ObservableProperty
    {
        public static IObservableProperty<T> Create<T>(Func<T> getter, Action<T> setter, Action<System.EventHandler> subscribe, Action<System.EventHandler> unsubscribe)
        {
            return new EventObservableProperty<T, System.EventHandler>(getter, setter,
                subscribe, unsubscribe, a => new System.EventHandler(
                       (sender, e) => a()));
        }

        public static IObservableProperty<T> Create<T, TA>(Func<T> getter, Action<T> setter, Action<System.EventHandler<TA>> subscribe, Action<System.EventHandler<TA>> unsubscribe)
        {
            return new EventObservableProperty<T, System.EventHandler<TA>>(getter, setter,
                subscribe, unsubscribe,a => new System.EventHandler<TA>(
                        (sender, e) => a()));
        }

        public static IObservableProperty<T> Create<T, TH>(Func<T> getter, Action<T> setter, Action<TH> subscribe, Action<TH> unsubscribe, Func<Action, TH> convertHandler)
        {
            return new EventObservableProperty<T, TH>(getter, setter,
                subscribe, unsubscribe, convertHandler);
        }

        /// <summary>
        /// Keeps a local copy seeded from getter(). Writes reach setter only when they differ from what
        /// getter returns; outside changes to the underlying value are never picked up.
        /// </summary>
        public static IObservableProperty<T> Passive<T>(Func<T> getter, Action<T> setter)
        {
            var result = new ObservableProperty<T>(initialValue: getter());
            result.Link(value =>
            {
                if (!Equals(getter(), value))
                {
                    setter(value);
                }
            });

            return result;
        }

        sealed class EventObservableProperty<T, TH> : Property<T>, IObservableProperty<T>
        {
            readonly Action<TH> add;
            readonly Action<TH> remove;
            readonly Func<Action, TH> wrapper;

            public EventObservableProperty(Func<T> get, Action<T> set, Action<TH> add, Action<TH> remove, Func<Action, TH> wrapper)
                : base(get, set)
            {
                this.add = add;
                this.remove = remove;
                this.wrapper = wrapper;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                Action publish = () =>
                {
                    T t = default(T);
                    bool r = false;
                    try
                    {
                        // Reads through the base getter; a throw goes to OnError and skips OnNext
                        // for that firing.
                        t = Value;
                        r = true;
                    }
                    catch (Exception ex)
                    {
                        observer.OnError(ex);
                    }

                    if (r) observer.OnNext(t);
                };
                var received = wrapper(publish);

                // Hooks the handler before publishing, and removes the same handler instance on
                // dispose, as in EventObservable.
                add(received);
                publish();
                return new Subscription(() => remove(received));
            }

            sealed class Subscription : IDisposable
            {
                readonly Action remove;

                public Subscription(Action remove)
                {
                    this.remove = remove;
                }

                public void Dispose()
                {
                    remove();
                }
            }
        }
    }

    public sealed class ObservableProperty<T1, T2> : ObservableProperty<(T1, T2)>
    {
        public ObservableProperty(T1 arg0, T2 arg1)
            : base((arg0, arg1))
        {
        }
    }
}
