/*
 * Contracts for the application root: its name, persistence, serial access and UI, plus Close. The
 * generic form adds navigation typed by page, and both forms extend the server utilities
 * interface.
 */
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Application
{
    public interface IApplication : VALLATIA.Portable.Application.ServerUtils.IServerUtilsApplication
    {
        string Name { get; }

        IApplicationPersistence Persistence { get; }

        IApplicationSerial Serial { get; }

        IApplicationUI UI { get; }

        void Close();
    }

    /// <summary>
    /// ApplicationOrchestration.Start further requires TN to implement INavigationPage.
    /// </summary>
    public interface IApplication<TN> : IApplication, VALLATIA.Portable.Application.ServerUtils.IServerUtilsApplication
        where TN : class
    {
        IApplicationNavigation<TN> Navigation { get; }
    }
}
