/*
 * Holds a value behind a lock and pushes it to subscribed observers. Setting a value equal to the
 * current one, by object.Equals, does nothing. Otherwise the value is stored, and every
 * subscription present at that moment receives it, with the calls made after the lock is released.
 * A new subscriber gets the current value straight away, and disposing its handle removes it and
 * sends it OnCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace VALLATIA.Portable.View.Reactive
{
    public class ObservableProperty<T> : IObservableProperty<T>
    {
        private T value;

        private readonly object mainLock = new object();

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public ObservableProperty(T initialValue)
        {
            this.value = initialValue;
        }

        public T Value
        {
            get
            {
                lock (mainLock)
                {
                    return value;
                }
            }
            set
            {
                List<Subscription> list;
                lock (mainLock)
                {
                    if (Equals(this.value, value))
                    {
                        return;
                    }
                    this.value = value;

                    // The snapshot lets observers subscribe or dispose from inside OnNext without
                    // altering the list being iterated. It also keeps observer code from running
                    // while the lock is held.
                    list = subscriptions.ToList();
                }

                // ReSharper disable once ForeachCanBeConvertedToQueryUsingAnotherGetEnumerator
                foreach (var subscription in list)
                {
                    subscription.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            Subscription subscription;
            lock (mainLock)
            {
                // Each call makes its own Subscription, so an observer subscribed twice is
                // notified twice, and each handle removes only its own entry.
                subscription = new Subscription(observer, this);
                AddSubscription(subscription);
            }

            observer.OnNext(value);

            return subscription;
        }

        private void AddSubscription(Subscription subscription)
        {
            // Locking again from inside Subscribe is fine because Monitor locks are reentrant on
            // the same thread.
            lock (mainLock)
            {
                subscriptions.Add(subscription);
            }
        }

        private void RemoveSubscription(Subscription subscription)
        {
            lock (mainLock)
            {
                subscriptions.Remove(subscription);
            }
        }

        private sealed class Subscription : IDisposable
        {
            private readonly IObserver<T> observer;
            private readonly ObservableProperty<T> property;

            public Subscription(IObserver<T> observer, ObservableProperty<T> property)
            {
                this.observer = observer;
                this.property = property;
            }

            public void Dispose()
            {
                // Removal comes before OnCompleted, so sets that start afterwards no longer reach
                // this observer.
                property.RemoveSubscription(this);
                observer.OnCompleted();
            }

            public void OnNext(T value)
            {
                observer.OnNext(value);
            }
        }
    }
}
