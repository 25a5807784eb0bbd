/*
 * Log levels, async and exception handler delegates, and bit-flag tags for marking log entries by
 * area.
 */
using System;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Log
{
  /// <summary>
  /// Normal shares 3 with Info, so the two compare equal.
  /// </summary>
  public enum LogLevel
  {
    Raw = 0,

    Debug = 1,

    Verbose = 2,

    Info = 3,

    Warning = 4,

    Error = 5,

    Silly = 6,

    /// <summary>
    /// The messages of the light log, the ones a user can follow: those at Info.
    /// </summary>
    Normal = Info
  }

  /// <summary>
  /// Returns a Task, so raisers can await each handler.
  /// </summary>
  public delegate Task AsyncEventHandler<in T>(object sender, T args) where T : EventArgs;

  public delegate Exception ExceptionEventHandler(object sender, ExceptionEventArgs args);

  /// <summary>
  /// One bit per tag, so tags combine: Serial | Server is 12.
  /// </summary>
  [Flags]
  public enum LogTag
  {
    Validation = 1,

    Duplication = 2,

    Serial = 4,

    Server = 8,

    Other = 16,

    Registry = 32,

    FileSystem = 64,

    Creation = 128,

    BackStack = 256,

    Fatal = 512,

    Unhandled = 1024,

    Gretel = 2048,

    DeviceUpdate = 4096,

    Culture = 8192,

    Profile = 16384,

    UI = 32768,

    AppController = 65536,

    Cloning = 131072,

    Crossroads = 262144,

    OperationSystem = 524288,
  };
}
