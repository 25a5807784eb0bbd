/*
 * Runs one background loop that folds queued messages into a model. Start launches Run on the
 * thread pool, and Run builds a fresh TModel, calls Setup, then blocks on the inbox and replaces
 * the model with each result of Update. Subclasses feed the loop through Post. Stop cancels the
 * shared token, which ends the blocking Take, and Cleanup then gets the last model. Start must
 * come first and only once; Join returns the running task.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Droid.Controller
{
	abstract class Agent<TMsg, TModel> where TModel : IImmutable, new()
	{
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		readonly BlockingCollection<TMsg> inbox = new BlockingCollection<TMsg>();

		Task task;

		protected bool IsCancellationRequested => cts.IsCancellationRequested;
		protected CancellationToken Token => cts.Token;

		/// <summary>
		/// Races operation against a task that completes when token is cancelled. If cancellation
		/// wins, onCancellation runs and operation is not awaited further; otherwise awaiting the
		/// winner rethrows any exception from operation.
		/// </summary>
		public static async Task WithCancellation(Func<Task> operation, Action onCancellation, CancellationToken token)
		{
			TaskCompletionSource<int> cancellationCompletionSource
				= new TaskCompletionSource<int>();
			token.Register(() => cancellationCompletionSource.TrySetResult(0));
			Task completed = cancellationCompletionSource.Task;

			try
			{
				completed = await Task.WhenAny(operation(),
											   cancellationCompletionSource.Task);
				await completed;
			}
			finally
			{
				if (completed == cancellationCompletionSource.Task)
					onCancellation();
			}
		}

		public Task Join()
		{
			if (task == null)
			{
				throw new InvalidOperationException("Cannot join, not started");
			}

			return task;
		}

		public void Start()
		{
			if (task != null)
			{
				throw new InvalidOperationException("Cannot start, already started");
			}
			task = Task.Run(Run);
		}

		public void Stop()
		{
			if (task == null)
			{
				throw new InvalidOperationException("Cannot stop, not started");
			}

			cts.Cancel();
		}

		protected void Post(TMsg msg) { inbox.Add(msg, Token); }

		protected async Task<T> WithCancellation<T>(Func<T, Task> operation) where T : IDisposable, new()
		{
			using (var result = new T())
			{
				await WithCancellation(() => operation(result), result.Dispose);
				return result;
			}
		}

		async Task Run()
		{
			var model = new TModel();
			try
			{
				Setup();
				try
				{
					while (!Token.IsCancellationRequested)
					{
						var msg = inbox.Take(Token);
						model = await Update(msg, model);
					}
				}
				catch (OperationCanceledException)
				{
					Portable.Log.Logger.G("Canceled");
				}
			}
			finally
			{
				// Runs even when Setup or Update throws, and gets the model as last replaced, or
				// the fresh one if no Update finished.
				Cleanup(model);
			}
		}

		async Task WithCancellation(Func<Task> operation, Action onCancellation)
		{
			var token = Token;
			await WithCancellation(operation, onCancellation, token);
		}

		protected abstract void Cleanup(TModel model);

		protected abstract void Setup();

		protected abstract Task<TModel> Update(TMsg msg, TModel model);
	}
}
