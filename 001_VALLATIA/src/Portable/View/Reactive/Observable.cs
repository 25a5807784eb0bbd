using System;

namespace VALLATIA.Portable.View.Reactive
{
    public static class Observable
    {
        /// <summary>
        /// Wraps a subscribe function as an observable; each Subscribe call runs the function
        /// again, so nothing is shared between subscribers.
        /// </summary>
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new Observable<T>(subscribe);
        }

        public static IObservable<Tuple<T1, T2>> Create<T1, T2>(Func<IObserver<Tuple<T1, T2>>, IDisposable> subscribe)
        {
            return new Observable<Tuple<T1, T2>>(subscribe);
        }
    }

    /// <summary>
    /// A struct holding only the delegate; a default instance has a null delegate and throws on
    /// Subscribe.
    /// </summary>
    public struct Observable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public Observable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return subscribe(observer);
        }
    }
}
