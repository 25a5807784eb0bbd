using System;

namespace VALLATIA.Portable.View.Reactive
{
    public static class ObservableProperty
    {
        public static IObservableProperty<T> Create<T>(Func<T> get, Action<T> set, Action<System.EventHandler> add, Action<System.EventHandler> remove)
        {
            return new EventObservableProperty<T, System.EventHandler>(get, set,
                add, remove, a => new System.EventHandler(
                       (sender, e) => a()));
        }

        public static IObservableProperty<T> Create<T, TA>(Func<T> get, Action<T> set, Action<System.EventHandler<TA>> add, Action<System.EventHandler<TA>> remove)
        {
            return new EventObservableProperty<T, System.EventHandler<TA>>(get, set,
                add, remove,a => new System.EventHandler<TA>(
                        (sender, e) => a()));
        }

        public static IObservableProperty<T> Create<T, TH>(Func<T> get, Action<T> set, Action<TH> add, Action<TH> remove, Func<Action, TH> wrapper)
        {
            return new EventObservableProperty<T, TH>(get, set,
                add, remove, wrapper);
        }

        /// <summary>
        /// Keeps a local copy seeded from get(). Writes reach set only when they differ from what
        /// get returns; outside changes to the underlying value are never picked up.
        /// </summary>
        public static IObservableProperty<T> Passive<T>(Func<T> get, Action<T> set)
        {
            var result = new ObservableProperty<T>(initialValue: get());
            result.Link(value =>
            {
                if (!Equals(get(), value))
                {
                    set(value);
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

    /// <summary>
    /// Routes reads, writes and notifications through dispatcher, e.g. a UI-thread invoke.
    /// </summary>
    public sealed class ThreadSafeWrapper<T> : IObservable<T>, IObservableProperty<T>
    {
        private readonly IObservableProperty<T> observableProperty;
        private readonly Action<Action> dispatcher;
        private readonly IObservable<T> wrapped;

        public ThreadSafeWrapper(IObservableProperty<T> observableProperty, Action<Action> dispatcher)
        {
            this.observableProperty = observableProperty;
            this.dispatcher = dispatcher;
            this.wrapped = ((IObservable<T>)this.observableProperty).ObserveWith(this.dispatcher);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return wrapped.Subscribe(observer);
        }

        public T Value
        {
            get
            {
                T result = default(T);
                // The getter returns the result only if dispatcher runs the action before
                // returning; an asynchronous dispatcher makes this return default(T).
                dispatcher(() =>
                {
                    result = observableProperty.Value;
                });
                return result;
            }
            set
            {
                dispatcher(() =>
                {
                    observableProperty.Value = value;
                });
            }
        }
    }
}
