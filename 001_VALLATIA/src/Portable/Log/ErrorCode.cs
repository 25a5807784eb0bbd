using System;

namespace VALLATIA.Portable.Log
{
  /// <summary>
  /// Declares all the possible <seealso cref="Exception"/> codes used in the application.
  /// </summary>
  public enum ErrorCode
  {
    // General

    Unknown = 0,

    /// <summary>
    /// Values come in numeric blocks: below 32, then 32 to 95, 96 and up, 128 to 131, 144, 160, and
    /// 176 and 177. Codes are stored by number, so members keep their values when moved.
    /// </summary>
    Custom = 1,

    Unlocalized = 3,

    /// <summary>
    /// 16 to 23 are server and response format errors.
    /// </summary>
    TokenInvalidOrExpired = 16,

    WebException = 17,

    JSONInvalidFormat = 18,

    JSONNotOk = 19,

    /// <summary>
    /// Raised when the "res" value of the JSON reply is not "crack".
    /// </summary>
    JSONResIsntCrack = 20,

    JSONHasNoMsgProperty = 21,

    BadGateway = 22,

    // Serial-specific

    /// <summary>
    /// "The StopBits value passed is not a member of the StopBits enumeration."
    /// </summary>
    SerialStopError = 32,

    /// <summary>
    /// "{No port connected} Mini Branolio is not connected properly by the data cable"
    /// </summary>
    SerialNoPortAvailable = 64,

    /// <summary>
    /// The port has been opened by another application or could not be used.
    /// </summary>
    SerialAccessDeniedOrPortOpen = 65,

    /// <summary>
    /// A specified value has an invalid range for the settable serial-port parameters.
    /// </summary>
    SerialArgumentOutOfRange = 66,

    /// <summary>
    /// The port name does not refer to an existing serial port, or the file type of the port is not supported.
    /// </summary>
    SerialInvalidPortNameOrPortFileTypeNotSupported = 67,

    /// <summary>
    /// Serial codes run from 64 to 88; 86 is not assigned.
    /// </summary>
    SerialInvalidStateOrStateSetFailed = 68,

    SerialPortAlreadyOpen = 69,

    SerialPortCouldNotBeFoundOrOpened = 70,

    SerialTimeout = 71,

    SerialInvalidInputSizeInP5HT2 = 72,

    SerialMissingKey = 73,

    SerialObjectDisposedException = 74,

    SerialRealign = 75,

    SerialRemotingException = 76,

    SerialMismatchedOriginal = 77,

    SerialNack = 78,

    SerialInvalidInputSizeInH3 = 79,

    SerialTooManyWrites = 80,

    SerialIncompleteSniffData = 81,

    SerialCrackError = 82,

    SerialBusy = 83,

    SerialIncompatible = 84,

    SerialLedSetError = 85,

    SerialDetached = 87,

    SerialWriteError = 88,

    /// <summary>
    /// 96 to 105 are login, token and server state codes.
    /// </summary>
    GetRoundtripTaskCanceled = 96,

    CouldNotMatchToken = 97,

    ZeroLengthToken = 98,

    LoginFailure = 99,

    EmailAlreadyExistingOrInvalid = 100,

    ServerNotFound = 101,

    ServerTimeout = 102,

    ServerForbidden = 103,

    ServerBusy = 104,

    ServerQueued = 105,

    /// <summary>
    /// 128 to 131 apply to device updates.
    /// </summary>
    UpdateNoDeviceConnected = 128,

    UpdateCouldntGetSerial = 129,

    UpdateUnexpectedAnswer = 130,

    UpdateOldMini = 131,

    /// <summary>
    /// A negative acknowledgment from the server, kept apart from SerialNack, which is 78.
    /// </summary>
    ServerNack = 144,

    Terminate = 160,

    KeyNotFound = 176,

    /// <summary>
    /// Applies to a key restore, kept apart from KeyNotFound, which is 176.
    /// </summary>
    RestoreKeyNotFound = 177,

    /// <summary>
    /// 192 and up: general, server reply and device connection codes.
    /// </summary>
    Generic = 192,

    Information = 193,

    Unexpected = 194,

    Aborted = 195,

    QUEUE = 196,

    JSON_READ = 197,

    MalformedRequest = 208,

    Unauthorized = 209,

    NotLoggedIn = 210,

    NotEnoughPrivileges = 211,

    LoginTimedOutLongAgo = 212,

    InternalServerError = 213,

    Timeout = 214,

    NoOutput = 215,

    ProtocolError = 224,

    InvalidMessage = 225,

    Nack = 226,

    ConnectionTimeout = 227,

    ConnectionClosed = 228,

    DeviceNotFound = 229,

    NoDevice = 230,

    AccessDeniedDevice = 231,

    CannotOpenDevice = 232,

    CannotCloseDevice = 233,

    PortAlreadyOpen = 234,

    PortNameNull = 235,

    IOError = 236,

    IoExceptionEncountered = 237,

    SERIAL_PORT_CLOSED = 238,

    SERIAL_PORT_TIMEOUT_READ = 239,
  }
}
