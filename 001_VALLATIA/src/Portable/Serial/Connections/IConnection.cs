/*
 * IConnection closes, writes files and runs typed roundtrips as AsyncFlows; IUpdateConnection
 * offers CheckOpen and a synchronous roundtrip.
 */
using VALLATIA.Portable.ADT.Either;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.Portable.ADT;
using System;
using System.Threading;

namespace VALLATIA.Portable.Serial.Connections
{
  public interface IConnection
  {
    double DeviceTypeTimeoutCoefficent { get; set; }

    string Port { get; }

    CancellableFallible<Unit> Close();

    /// <summary>
    /// The reply type is fixed by the request: an IRoundtripMessage&lt;TOut&gt; yields a TOut,
    /// which must be a class implementing IMessage.
    /// </summary>
    AsyncFlow<TOut> RoundtripWithTimeoutAsync<TOut>(IRoundtripMessage<TOut> message, CancellationToken token) where TOut : class, IMessage;

    /// <summary>
    /// As above, for a request answered by either of two message types.
    /// </summary>
    AsyncFlow<Either<TLOut, TROut>> RoundtripWithTimeoutAsync<TLOut, TROut>(IRoundtripMessage<TLOut, TROut> message, CancellationToken token)
      where TLOut : class, IMessage where TROut : class, IMessage;

    /// <summary>
    /// As above, taking whatever message comes back.
    /// </summary>
    AsyncFlow<IMessage> UnsafeRoundtripWithTimeoutAsync(IMessage message, CancellationToken token);

    /// <summary>
    /// Progress goes to an int callback; log defaults to false.
    /// </summary>
    CancellableFallible<int> WriteFile(FileInfo file, int number, Action<int> progress, bool log = false);
  }

  public interface IUpdateConnection
  {
    CancellableFallible<Unit> CheckOpen();

    /// <summary>
    /// Unlike the AsyncFlow roundtrips, this one is synchronous, takes its timeout as an int and
    /// only reports a bool.
    /// </summary>
    bool UpdateRoundtrip<T>(IRoundtripMessage<T> roundtripMessage, int timeout, bool log) where T : class, IMessage;
  }
}
