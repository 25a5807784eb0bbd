using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.ADT;

namespace VALLATIA.Portable.Messages
{
  /// <summary>
  /// A protocol message, held both as raw bytes with escaping and without it.
  /// </summary>
  public interface IMessage
  {
    byte[] RawEscaped { get; }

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
    Fallible<Unit> Result { get; }
  }
}
