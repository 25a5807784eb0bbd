using VALLATIA.PC.Log;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Model.Server;

namespace VALLATIA.Windows.Application
{
    /// <summary>
    /// The desktop client's identity towards the server, as the PC layer builds it.
    /// </summary>
    public sealed class WindowsApplicationHttp : IApplicationHttp
    {
        private readonly IApplicationPersistence persistence;

        public WindowsApplicationHttp(IApplicationPersistence persistence)
        {
            this.persistence = persistence;
        }

        public Client GetClient() => PCLogging.GetClient(persistence);
    }
}
