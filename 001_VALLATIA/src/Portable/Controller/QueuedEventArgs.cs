// ReSharper disable once CheckNamespace
namespace VALLATIA.Portable.Controller
{
    /// <summary>
    /// Carries one message string, fixed by the constructor and readable through Message.
    /// </summary>
    public sealed class QueuedEventArgs
    {
        public QueuedEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
