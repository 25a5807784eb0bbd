namespace VALLATIA.Portable.Model.Message
{
  /// <summary>
  /// The values are 1 and 9, not a sequence.
  /// </summary>
  public enum KeyFirmwareReadResult
  {
    Ok = 1,
    UnknownVersion = 9
  }

  /// <summary>
  /// Declares all the <seealso cref="IMessage"/> subclasses that are understood bidirectionally.
  /// </summary>
  public enum MessageType : System.Int16
  {
    /// <summary>
    /// Stored as a 16-bit value. Only INVALID is numbered; P0 is 1 and the rest follow in order, so
    /// inserting or moving a member renumbers every member after it.
    /// </summary>
    INVALID = 0,

    P0,
    P1,
    H1,

    P2,
    H2,

    P3,
    H3,

    P4,
    H4,

    P5,
    H5,

    P6,
    H6,

    P7,

    P9,
    H9,

    PA,

    PB,
    HB,

    PC,
    HC,

    PK,
    HK,

    PL,
    HL,

    PS,

    PT,
    HT,

    PV,
    HV,

    T1,
    R1,
    T2,
    R2,
    UI,

    UD,
    UE,

    NA,

    AC,

    PW,

    /// <summary>
    /// The kinds the log replayer tells apart; no frame is parsed to them.
    /// </summary>
    HC_reply,
    HT_reply,
    HighLevelAck,
    ACL,
    Nack,
    Checksum_mismatch,
    Aux_DataTransferCommand
  }

  /// <summary>
  /// A byte; CDP is 0 and Manchester is 1.
  /// </summary>
  public enum SniffEncoding : byte
  {
    CDP,
    Manchester
  }
}
