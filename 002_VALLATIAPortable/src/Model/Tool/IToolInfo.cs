namespace VALLATIA.Portable.Model.Tool
{
    /// <summary>
    /// A tool as the messages to the server name it.
    /// </summary>
    public interface IToolInfo
    {
        string Serial { get; }
    }
}
