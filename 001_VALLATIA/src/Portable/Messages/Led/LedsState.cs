namespace VALLATIA.Portable.Model.Message.Led
{
  /// <summary>
  /// The states currently defined and understood on the firmware.
  /// </summary>
  public enum LedsState
  {
    /// <summary>All off.</summary>
    Off = 0,

    /// <summary>Initial green.</summary>
    InitialWaitKey = 1,

    /// <summary>Initial green.</summary>
    FixedWaitingTK = 2,

    /// <summary>All on.</summary>
    FixedWritingTK = 3,

    /// <summary>All off.</summary>
    FixedDuplicationCompleted = 4,

    /// <summary>Initial green.</summary>
    Phase1WaitingTK = 5,

    /// <summary>All on.</summary>
    Phase1WritingTK = 6,

    /// <summary>Green.</summary>
    Phase1WriteTKCompleted = 7,

    /// <summary>Initial green.</summary>
    Phase2WaitingOriginal = 8,

    /// <summary>Blue.</summary>
    Phase2Cracking = 9,

    /// <summary>Green.</summary>
    Phase2Checking = 10,

    /// <summary>Green.</summary>
    Phase2WaitingTK = 11,

    /// <summary>Green.</summary>
    Phase2DuplicationCompleted = 12,

    /// <summary>Blinking: touch the key to the tool.</summary>
    Blink_PleaseTouch = 13,

    /// <summary>Green and red blinking.</summary>
    Blink_GreenRed = 14,

    /// <summary>All on while writing.</summary>
    WhileWrite = 15
  }
}
