/*
 * Turns an event into an IObservable whose values come from calling fetch each time the event
 * fires. The Create overloads choose the handler type and a wrapper that turns a parameterless
 * callback into that handler, ignoring sender and args. Subscribe attaches the handler, pushes the
 * current value at once, and returns a disposable that detaches that same handler.
 */
using System;

namespace VALLATIA.Portable.View.Reactive
{
	static class EventObservable
	{
		public static IObservable<T> Create<T>(Func<T> func, Action<Action> subscribe, Action<Action> unsubscribe ) =>
			new EventObservable<T, Action>(func, subscribe, unsubscribe, h => h);

		public static IObservable<T> Create<T>(Func<T> func, Action<EventHandler> subscribe, Action<EventHandler> unsubscribe) =>
			new EventObservable<T, EventHandler>(func, subscribe, unsubscribe, h => (s, e) => h());

		public static IObservable<T> Create<T, TA>(Func<T> func, Action<EventHandler<TA>> subscribe, Action<EventHandler<TA>> unsubscribe) =>
			new EventObservable<T, EventHandler<TA>>(func, subscribe, unsubscribe, h => (s, e) => h());
	}

	sealed class EventObservable<T, TH> : IObservable<T>
	{
		private readonly Func<T> fetch;
		private readonly Action<TH> subscribe;
		private readonly Action<TH> unsubscribe;
		private readonly Func<Action, TH> wrapper;

		public EventObservable(Func<T> fetch, Action<TH> subscribe, Action<TH> unsubscribe, Func<Action, TH> wrapper)
		{
			this.fetch = fetch;
			this.subscribe = subscribe;
			this.unsubscribe = unsubscribe;
			this.wrapper = wrapper;
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			void OnReceived()
			{
				T data = default;
				bool good = false;
				try
				{
					data = fetch();
					good = true;
				}
				catch(Exception ex) { observer.OnError(ex); }

				// OnNext runs outside the try, so exceptions from the observer are not sent to its
				// OnError. A failing fetch reports OnError, but the handler stays attached and
				// later events fetch again.
				if(good) observer.OnNext(data);
			}

			var received = wrapper(OnReceived);
			subscribe(received);
			
			// Send first event
			OnReceived();

			// The wrapped delegate is captured so that the exact handler instance that was added
			// is the one removed.
			return new Subscription(() => unsubscribe(received));
		}

		private sealed class Subscription : IDisposable
		{
			private readonly Action unsubscribe;

			public Subscription(Action unsubscribe) => this.unsubscribe = unsubscribe;

			public void Dispose() => unsubscribe();
		}
	}
}
