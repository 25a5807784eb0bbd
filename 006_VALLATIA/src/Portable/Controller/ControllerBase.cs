/*
 * Gives controllers their application and a cancellation token that can be cancelled, reset and
 * read from several threads. Every access to the token source goes through one lock, so readers
 * never see it halfway through a cancel or reset. Cancel swallows remoting failures raised by
 * token callbacks. SelectTyped turns a received message into a Nack error code, one of the
 * expected message types, or a failure.
 */
using System;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using System.Runtime.Remoting;
using VALLATIA.Portable.ADT.Either;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Message;

namespace VALLATIA.Portable.Controller
{
	public class ControllerBase : IServerUtils, IHasCancellationToken
	{
		/// <summary>
		/// Guards every read and change of tokenSource made by Stopped, CancellationToken, Cancel,
		/// ResetCancellation and WithTokenSource.
		/// </summary>
		private readonly object tokenLock = new object();
		private readonly ResettableTokenSource tokenSource = new ResettableTokenSource();

		protected ControllerBase([NotNull] IApplication application)
		{
			Application = application ?? throw new ArgumentNullException("application");
		}

		public event EventHandler<QueuedEventArgs> Queued;

		protected bool Stopped
		{
			get
			{
				lock (tokenLock)
				{
					return tokenSource.Stopped;
				}
			}
		}

		public CancellationToken CancellationToken
		{
			get
			{
				lock (tokenLock)
				{
					return tokenSource.Token;
				}
			}
		}

		[NotNull]
		protected IApplication Application { get; }

		IServerUtilsApplication IServerUtils.Application => Application;

		[NotNull, MustUseReturnValue]
		public static CancellableFallible<Either<TL, TR>> SelectTyped<TL, TR>([NotNull] IMessage read,
																			  ErrorCode error = ErrorCode.ProtocolError)
			where TL : class
			where TR : class
		{
			// Nack is tested first, so it always gives ErrorCode.Nack whatever error is passed; a
			// message matching both TL and TR comes back as TL.
			if (read is Nack)
				return ErrorCode.Nack;
			if (read is TL l)
				return (Either<TL, TR>)l;
			if (read is TR r)
				return (Either<TL, TR>)r;
			return new Failed<Either<TL, TR>>($"Received {read} instead of {typeof(TL)} or {typeof(TR)} message", error);
		}

		[NotNull, MustUseReturnValue]
		public static CancellableFallible<T> SelectTyped<T>([NotNull] IMessage read, ErrorCode error = ErrorCode.ProtocolError)
			where T : class => read.SelectTyped<T>(error);

		public void Cancel()
		{
			try
			{
				lock (tokenLock) { tokenSource.Cancel(); }
			}
			catch (AggregateException e)
			{
				// The exception is swallowed only when at least one inner exception's type name
				// contains "RemotingException"; otherwise it is rethrown.
				if (e.InnerExceptions.All(i => !i.GetType().Name.Contains("RemotingException")))
					throw;
			}
		}

		public void OnQueued(string queueMessage)
		{
			Queued?.Invoke(this, new QueuedEventArgs(queueMessage));
		}

		protected void ResetCancellation()
		{
			lock (tokenLock) { tokenSource.Reset(); }
		}

		protected void WithTokenSource([NotNull] Action<ResettableTokenSource> action)
		{
			// The action runs while holding tokenLock, so other token access waits until it
			// returns.
			lock (tokenLock) { action(tokenSource); }
		}
	}
}
