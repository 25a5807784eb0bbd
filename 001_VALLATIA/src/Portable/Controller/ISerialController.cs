/*
 * Serial operations of a controller; every method takes a RequestActionDelegate and a cancellation
 * token and returns an AsyncFlow.
 */
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.View;
using VALLATIA.Portable.ADT;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Controller
{
  public interface ISerialController
  {
    bool IsCrackLocal { get; }

    /// <summary>
    /// condition is an async predicate on a Key; request, here and in WaitKeyRemoveFlow, is
    /// optional and null by default.
    /// </summary>
    AsyncFlow<Key> ReadKeyOnceFlow(
      RequestActionDelegate controller,
      Func<Key, Task<bool>> condition,
      UserAction action,
      AntennaType antennaType,
      bool pb,
      CancellationToken token,
      string request = null);

    /// <summary>
    /// A null LED state is the default.
    /// </summary>
    AsyncFlow<Unit> UpdateLedsFlow(RequestActionDelegate controller, CancellationToken token, Model.Message.Led.LedsState? state = null);

    AsyncFlow<Unit> WaitKeyRemoveFlow(RequestActionDelegate controller, Key before, UserAction action, CancellationToken token, string request = null);

    AsyncFlow<Key> WaitOriginalAsync(RequestActionDelegate controller, Key original, CancellationToken token);
  }
}
