using System.Threading.Tasks;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Application.ServerUtils
{
    /// <summary>
    /// What talking to the web service needs of the application: its client identity, the
    /// stored token and cache, the connected tool, and a way to ask the user.
    /// </summary>
    public interface IServerUtilsApplication
    {
        IServerUtilsApplicationHttp Http { get; }

        IServerUtilsApplicationPersistence Persistence { get; }

        IServerUtilsApplicationSerial Serial { get; }

        IServerUtilsApplicationUI UI { get; }
    }

    public interface IServerUtilsApplicationHttp
    {
        /// <summary>
        /// The identity the client reports to the server.
        /// </summary>
        Client GetClient();
    }

    public interface IServerUtilsApplicationPersistence
    {
        string RetrieveRawToken();

        string RetrieveSerial();

        string RetrieveBrokenKeys();

        void StoreBrokenKeys(string value);

        void StoreCache(string key, string value);

        void StoreToken(string token);

        /// <summary>
        /// Follows the Try pattern: returns false when the key has no stored value.
        /// </summary>
        bool TryRetrieveCache(string key, out string value);
    }

    public interface IServerUtilsApplicationSerial
    {
        IServerUtilsApplicationSerialController Controller { get; }
    }

    /// <summary>
    /// The connected tool, as the messages to the server describe it.
    /// </summary>
    public interface IServerUtilsApplicationSerialController
    {
        Model.Tool.IToolInfo ToolInfo { get; }
    }

    public interface IServerUtilsApplicationUI
    {
        Task<bool> AskAsync(string question, Question responseType = Question.YesNo);

        Task MessageAsync(string message);
    }

    /// <summary>
    /// Anything that talks to the web service on behalf of an application.
    /// </summary>
    public interface IServerUtils
    {
        IServerUtilsApplication Application { get; }
    }
}
