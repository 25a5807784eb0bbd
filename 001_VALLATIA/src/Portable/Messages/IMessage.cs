using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.ADT;

namespace VALLATIA.Portable.Model.Message
{
  /// <summary>
  /// A protocol message, held both as raw bytes with escaping and without it.
  /// </summary>
  public interface IMessage
  {
    EscapedData RawEscaped { get; }

    byte[] RawUnescaped { get; }

    /// <summary>
    /// Null when the type is unknown.
    /// </summary>
    MessageType? Type { get; }
  }

  /// <summary>
  /// A message that carries the outcome of an operation.
  /// </summary>
  public interface IResultMessage : IMessage
  {
    CancellableFallible<Unit> Result { get; }
  }

  /// <summary>
  /// A request answered by a message of type T.
  /// </summary>
  public interface IRoundtripMessage<out T> : IMessage
  {
  }

  /// <summary>
  /// A request answered by a message of type TL or of type TR.
  /// </summary>
  public interface IRoundtripMessage<out TL, out TR> : IMessage
  {
  }
}
