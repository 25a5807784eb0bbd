using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using VALLATIA.Portable.ADT.Either;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Crack;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.Portable.ADT;
using static VALLATIA.Portable.Extensions.StringExtensions;

namespace VALLATIA.Portable.Serial.Connections
{
	public abstract class BufferedConnection : IConnection, IUpdateConnection
	{
		private enum ByteReadResult
		{
			ACK,
			Done,
			Continue
		}

		private enum BytesReadResult
		{
			ACK,
			Done
		}

		private const int MaximumRetry = 5;

		private readonly IList<byte> buffer = new List<byte>();

		private readonly Queue<MutableTuple<int, byte[]>> buffers = new Queue<MutableTuple<int, byte[]>>();

		private readonly double platformTimeoutCoefficent;

		private readonly byte[] readBuffer = new byte[512];

		private double deviceTypeTimeoutCoefficent;
		/// <summary>
		/// The coefficient must be positive, otherwise every scaled timeout would be zero or
		/// negative.
		/// </summary>
		protected BufferedConnection(int platformTimeoutCoefficent = 1)
		{
			if (platformTimeoutCoefficent <= 0)
			{
				throw new ArgumentOutOfRangeException("platformTimeoutCoefficent", platformTimeoutCoefficent,
					"platformTimeoutCoefficent must be positive");
			}
			this.platformTimeoutCoefficent = platformTimeoutCoefficent;
			DeviceTypeTimeoutCoefficent = 1;
		}

		public double DeviceTypeTimeoutCoefficent
		{
			get
			{
				return deviceTypeTimeoutCoefficent;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", value, "value must be positive");
				}
				deviceTypeTimeoutCoefficent = value;
			}
		}

		public CancellableFallible<Unit> CheckOpen()
		{
			if (!IsOpen)
			{
				return Open();
			}
			return default(Unit);
		}

		public virtual CancellableFallible<Unit> Close()
		{
			return default(Unit);
		}

		public abstract string Port { get; }

		protected abstract bool IsOpen { get; }

		protected abstract CancellableFallible<Unit> Open();

		protected virtual CancellableFallible<Unit> OnFlush()
		{
			return default(Unit);
		}

		protected abstract CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout);

		protected abstract CancellableFallible<Unit> Write(byte[] buffer, int offset, int count, int timeout);

		/// <summary>
		/// Calls func repeatedly until it yields ACK, Done or an error; Continue means it should
		/// keep reading.
		/// </summary>
		private static CancellableFallible<BytesReadResult> Iterate(Func<CancellableFallible<ByteReadResult>> func)
		{
			if (func == null)
			{
				throw new ArgumentNullException("func");
			}
			CancellableFallible<ByteReadResult> nextOrGiveUpEarly;
			CancellableFallible<BytesReadResult> result;
			do
			{
				nextOrGiveUpEarly = func();
				result = nextOrGiveUpEarly.Case<ByteReadResult, CancellableFallible<BytesReadResult>>((error, code) =>
					new Failed<BytesReadResult>(error, code), r =>
					{
						switch (r)
						{
							case ByteReadResult.ACK:
								return BytesReadResult.ACK;

							case ByteReadResult.Done:
								return BytesReadResult.Done;

							case ByteReadResult.Continue:
								return null;

							default:
								throw new ArgumentOutOfRangeException("r", r, null);
						}
					});
			} while (result == null);
			return result;
		}

		private CancellableFallible<Unit> FillBuffers(int timeout)
		{
			return Read(timeout).Select(o =>
			{
				if (o.Length > 0)
				{
					lock (buffers)
					{
						buffers.Enqueue(MutableTuple.Create(0, o));
					}
				}
				return default(Unit);
			});
		}

		private CancellableFallible<Unit> Flush()
		{
			lock (buffers)
			{
				buffers.Clear();
			}
			return OnFlush();
		}

		private CancellableFallible<byte[]> Read(int timeout)
		{
			return Read(readBuffer, 0, readBuffer.Length, timeout).Select(read =>
			{
				// Copies only the bytes actually read, because readBuffer is reused by every read.
				var more = new byte[read];
				Array.Copy(readBuffer, more, read);
				return more;
			});
		}

		private CancellableFallible<byte> ReadByte(int timeout)
		{
			var first = DateTime.Now;
			// Waits until the queue has data, or returns SerialTimeout once the whole wait exceeds
			// the timeout; a zero-length read adds nothing, so the loop polls again.
			while (buffers.Count == 0)
			{
				var delta = DateTime.Now - first;
				if (delta.TotalMilliseconds > timeout)
				{
					return ErrorCode.SerialTimeout;
				}
				try
				{
					CancellableFallible<Unit> filled = FillBuffers(timeout);
					CancellableFallible<byte> fallible = filled.Case<Unit, CancellableFallible<byte>>((error, code) => new Failed<byte>(error, code),
						_ => null);
					if (fallible != null)
					{
						return fallible;
					}
				}
				catch (TimeoutException)
				{
					Logger.D(LogTag.Serial, "Timeout while reading, probably going on anyway");
				}
			}
			lock (buffers)
			{
				// Each queued chunk carries its read offset, and the chunk is dequeued once its
				// last byte has been consumed.
				MutableTuple<int, byte[]> buffer = buffers.Peek();
				byte ret = buffer.Item2[buffer.Item1];
				buffer.Item1 += 1;
				if (buffer.Item1 == buffer.Item2.Length)
				{
					buffers.Dequeue();
				}
				return ret;
			}
		}

		private CancellableFallible<ByteReadResult> TryReadByte(int timeout, bool log)
		{
			return ReadByte(timeout).Case<byte, CancellableFallible<ByteReadResult>>(
					(error, codes) =>
					{
						var ret = new Failed<ByteReadResult>(error, codes);
						if (log)
						{
							Logger.D(LogTag.Serial, $"Returning because {ret}");
						}
						return ret;
					},
					b =>
					{
						// A lone 0x06 before any frame byte is an acknowledgement; once a frame
						// has started, 0x06 is kept as ordinary data.
						if (buffer.Count == 0 && b == 6)
						{
							// ACK
							return ByteReadResult.ACK;
						}
						buffer.Add(b);
						// Bytes accumulate until ETX (0x03), which closes the frame and is kept in
						// the buffer for decoding.
						if (b != 3)
						{
							return ByteReadResult.Continue;
						}
						if (log)
						{
							Logger.D(LogTag.Serial, "Breaking on ETX");
						}
						return ByteReadResult.Done;
					}
				);
		}

		private CancellableFallible<BytesReadResult> TryReadBytes(int timeout, bool log)
		{
			return Iterate(() => TryReadByte(timeout, log));
		}

		public AsyncFlow<TOut> RoundtripWithTimeoutAsync<TOut>(IRoundtripMessage<TOut> message, CancellationToken token)
			where TOut : class, IMessage
		{
			return RoundtripWithTimeoutAsync(message, read => ControllerBase.SelectTyped<TOut>(read, ErrorCode.SerialBusy), token);
		}

		public AsyncFlow<Either<TLOut, TROut>> RoundtripWithTimeoutAsync<TLOut, TROut>(IRoundtripMessage<TLOut, TROut> message, CancellationToken token)
			where TLOut : class, IMessage where TROut : class, IMessage
		{
			return RoundtripWithTimeoutAsync(message, read => ControllerBase.SelectTyped<TLOut, TROut>(read, ErrorCode.SerialBusy), token);
		}

		public AsyncFlow<IMessage> UnsafeRoundtripWithTimeoutAsync(IMessage message, CancellationToken token)
		{
			return RoundtripWithTimeoutAsync(message, read => new Success<IMessage>(read), token);
		}

		private AsyncFlow<TOut> RoundtripWithTimeoutAsync<TOut>(IMessage message, Func<IMessage, CancellableFallible<TOut>> select, CancellationToken token)
			where TOut : class
		{
			// Both coefficients scale the per-type base, e.g. 1.5 x 2 x 8000 ms gives 24000 ms.
			var localTimeout = (int)(DeviceTypeTimeoutCoefficent*platformTimeoutCoefficent*GetTimeout(message));
			return SerialTimeoutExtensions.TimeoutAsync(
				box => RoundtripRetryingH1<TOut>(message, select, token, box, localTimeout), localTimeout, token);
		}
		/// <summary>
		/// Base timeout in milliseconds per message type; types not listed, and messages with no
		/// type, get 5000.
		/// </summary>
		private static int GetTimeout(IMessage message)
		{
			if (message.Type != null)
			{
				switch (message.Type.Value)
				{
					case MessageType.P1:
					case MessageType.P3:
					case MessageType.H3:
					case MessageType.P6:
					case MessageType.PB:
					case MessageType.T2:
						return 8000;

					case MessageType.P2:
					case MessageType.P9:
					case MessageType.PA:
					case MessageType.PS:
						return 24000;
				}
			}
			return 5000;
		}

		public bool UpdateRoundtrip<T>(IRoundtripMessage<T> message, int timeout, bool log) where T : class, IMessage
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			Logger.G("prelude");

			// Holding the frame-buffer lock keeps concurrent roundtrips from interleaving their
			// writes and replies.
			lock (buffer)
			{
				try
				{
					return
						(from success in WriteMessage(message, timeout, log)
						 from read in ReadMessage(new ConcurrentBox<DateTime>(), timeout, log)
						 select new { success, read })
						.SelectMany(a => ControllerBase.SelectTyped<T>(a.read, ErrorCode.SerialBusy),
							(a, typed) => typed).OrDefault() != null;
				}
				catch (TimeoutException e)
				{
					LogTimeout("roundtrip", e);
					return false;
				}
			}
		}

		public virtual CancellableFallible<int> WriteFile(Model.ToolUpdate.FileInfo file, int number, Action<int> update, bool log)
		{
			return this.WriteFile(file.Filename, file.Contents, number, update, log);
		}

		private static void LogTimeout(string action, Exception e)
		{
			var time = e.Data["time"] as TimeSpan?;
			var hertz = (time?.TotalMilliseconds/1000)?.ToString("F2") ?? "?";
			Logger.V(
				LogTag.Serial,
				$"Timeout after {hertz}s while {action}ing a message, retrying...");
		}

		private static ErrorCode? MaybeGetErrorCode(P4 p4)
		{
			switch (p4.CrackResult)
			{
				case P4.KeyCrackResult.Abort:
					return ErrorCode.SerialCrackError;

				case P4.KeyCrackResult.SKeyNotFound:
					return ErrorCode.KeyNotFound;

				case P4.KeyCrackResult.Busy:
					return ErrorCode.SerialBusy;

				case P4.KeyCrackResult.ErrorReadingOriginal:
					return ErrorCode.SerialMissingKey;

				case P4.KeyCrackResult.Cracking:
				case P4.KeyCrackResult.SKeyFound:
				case P4.KeyCrackResult.RequestAccepted:
					return null;

				case P4.KeyCrackResult.FPGAError:
					return ErrorCode.SerialCrackError;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private CancellableFallible<Message> ReadMessage(ConcurrentBox<DateTime> box, int timeout, bool log = true)
		{
			while (true)
			{
				try
				{
					CancellableFallible<BytesReadResult> nextOrGiveUpEarly = TryReadBytes(timeout, log);
					CancellableFallible<Message> result = nextOrGiveUpEarly.Case<BytesReadResult, CancellableFallible<Message>>(
						(error, codes) =>
						{
							var ret = new Failed<Message>(error, codes);
							if (log)
							{
								Logger.D(LogTag.Serial, $"Returning because {ret}");
							}
							return ret;
						},
						r =>
						{
							switch (r)
							{
								case BytesReadResult.ACK:
									return ACK.Instance;

								case BytesReadResult.Done:
									return null;

								default:
									throw new ArgumentOutOfRangeException("r", r, null);
							}
						});
					if (result != null)
					{
						return result;
					}
				}
				catch (TimeoutException)
				{
					if (log)
					{
						Logger.D(LogTag.Serial, "Done loop because timeout");
					}
					return ErrorCode.SerialTimeout;
				}
				catch (IOException e)
				{
					Logger.E(LogTag.Serial, e);
					return "Sigh, try again";
				}
				finally
				{
					if (log)
					{
						Logger.G("loop done");
					}
				}

				// A reply must start with STX (0x02), and a second STX means the previous frame
				// was cut off; either way the queued input is discarded so the next read starts on
				// a frame boundary.
				if ((buffer.Count > 0 && buffer[0] != 0x2) || (buffer.Count > 1 && buffer[1] == 0x2))
				{
					if (log)
					{
						Logger.D(LogTag.Serial, $"Flushing for alignment, buffer was {buffer.ToReadableString()}");
					}
					Flush();
					buffer.Clear();
					return ErrorCode.SerialRealign;
				}

				try
				{
					var parsed = MessageFactory.FromEscapedData(buffer.ToArray().IsEscaped(), log: log);
					if (!(parsed is Success<Message> success))
					{
						return parsed;
					}
					Message message = success.Value;
					if (log)
					{
						Logger.D(LogTag.Serial, $"Read message {message}");
					}

					var p4 = message as P4;
					if (p4 == null)
					{
						return message;
					}

					ErrorCode? fail = MaybeGetErrorCode(p4);
					if (fail != null)
					{
						return fail.Value;
					}

					// A P4 that reports progress is not a final reply: the time is recorded for
					// the timeout watcher and the loop reads the next frame.
					box.Value = DateTime.Now;
				}
				finally
				{
					// The frame buffer is cleared even when decoding throws, so a bad frame never
					// leaks into the next one.
					buffer.Clear();
				}
			}
		}

		private CancellableFallible<TOut> RoundtripRetryingH1<TOut>(IMessage message, Func<IMessage, CancellableFallible<TOut>> select, CancellationToken token, ConcurrentBox<DateTime> box, int timeout)
			 where TOut : class
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			Logger.G("prelude");

			lock (buffer)
			{
				for (var i = 0; i < MaximumRetry; i++)
				{
					// Cancellation is checked only between attempts; a write or read already in
					// progress runs to its own timeout.
					if (token.IsCancellationRequested)
					{
						Logger.G("Canceling");
						return Cancelled<TOut>.Init();
					}

					CancellableFallible<TOut> fallible =
						(from success in WriteMessage(message, timeout)
						 from read in ReadMessage(box, timeout)
						 select new { success, read })
						.SelectMany(a => select(a.read),
							(a, typed) => typed);

					// An H1 with an invalid key type is resent, up to MaximumRetry attempts,
					// before giving up with an error.
					if (IsInvalidH1(fallible))
					{
						continue;
					}

					return fallible;
				}
			}
			return $"Received {MaximumRetry} invalid H1 messages";
		}

		private static bool IsInvalidH1<TOut>(CancellableFallible<TOut> roundtrip) where TOut : class
		{
			return roundtrip.Case(
				(error, code) => false,
				m =>
				{
					var h1 = m as H1;
					return h1 != null && h1.KeyType == KeyType.Invalid;
				});
		}

		private CancellableFallible<Unit> WriteMessage(IMessage message, int timeout, bool log = true)
		{
			const MessageType Ui = MessageType.UI;
			try
			{
				Logger.G("prelude");

				if (log)
				{
					string type = message.Type == Ui ? message.ToString() : message.Type.ToString();
					Logger.I(LogTag.Serial, $"{Port} Writing {type}");
				}

				var raw = message.RawEscaped.ToArray();
				CancellableFallible<Unit> written = Write(raw, 0, raw.Length, timeout);

				if (log)
				{
					if (!written.Select(_ => true).OrDefault())
					{
						Logger.I(LogTag.Serial, $"{Port} Written [{written}]");
					}
				}

				// Queued input is dropped after every successful write so that stale bytes are not
				// read as the reply to this message.
				return
						written.SelectMany(
							success => Flush(), (success, flush) => new { success, flush })
							.Select(a =>
							{
								if (log)
								{
									Logger.I(LogTag.Serial, $"{Port} Written {message.Type}");
								}
								return default(Unit);
							});
			}
			catch (TimeoutException e)
			{
				if (log)
				{
					LogTimeout("write", e);
				}
				return ErrorCode.SerialTimeout;
			}
		}
	}
}
