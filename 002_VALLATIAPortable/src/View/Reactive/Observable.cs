/*
 * Builds an IObservable from a delegate: Subscribe calls the function with the observer and
 * returns its disposable. Create returns the struct as the interface, which boxes it.
 */
using System;

namespace VALLATIA.Portable.View.Reactive
{
	public struct Observable<T> : IObservable<T>
	{
		private readonly Func<IObserver<T>, IDisposable> subscribe;

		public Observable(Func<IObserver<T>, IDisposable> subscribe) => this.subscribe = subscribe;

		public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
	}

	public static class Observable
	{
		public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) =>
			new Observable<T>(subscribe);
	}
}
