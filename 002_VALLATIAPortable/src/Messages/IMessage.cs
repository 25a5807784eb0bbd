/*
 * A message's bytes in escaped and unescaped form, with a nullable type.
 */
namespace VALLATIA.Portable.Messages
{
    public interface IMessage
    {
        byte[] RawEscaped { get; }
        byte[] RawUnescaped { get; }
        MessageType? Type { get; }
    }
}
