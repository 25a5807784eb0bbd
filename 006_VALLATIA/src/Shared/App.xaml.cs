/*
 * Sets up the WPF application object that creates the platform services, registers itself as the
 * shared portable application and starts the app's orchestration. Explicit interface members hand
 * the same service instances out through both the general and the server-utility interfaces. At
 * startup it installs logging and a handler for unhandled dispatcher exceptions, logs the assembly
 * version and sets the HTTP user agent. Close and Restart both shut the app down through the UI
 * service.
 */
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.PC;
using VALLATIA.PC.Application;
using VALLATIA.PC.Log;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Windows.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace VALLATIA.Shared
{
    public sealed partial class App : Application, ICloningApplication
    {
        public App()
        {
            VALLATIA.Portable.App.Current = this;
            // The services are built in dependency order: Http takes Persistence, Navigation takes
            // UI, and Serial takes both Navigation and UI, so reordering these lines would pass
            // unassigned properties.
            Persistence = new WindowsApplicationPersistence();
            Http = new WindowsApplicationHttp(Persistence);
            UI = new WindowsApplicationUI(this);
            Navigation = new WindowsApplicationNavigation(UI);
            Serial = new PCApplicationSerial<CloningPage>(Navigation, UI);
            // This must follow Serial's construction because it reads Serial.Controller.
            UI.FollowPrecodingFeature(Serial.Controller);
            // This runs last so orchestration receives an instance whose service properties are
            // all assigned.
            ApplicationOrchestration.Start(this);
        }

        /// <summary>
        /// This hides the base Current and yields null when the running Application is not this
        /// class, because of the as cast.
        /// </summary>
        public new static App Current => Application.Current as App;

        #region IApplication

        public string Name => "Branolio Cloning Tool";

        IApplicationNavigation<CloningPage> IApplication<CloningPage>.Navigation => Navigation;

        IApplicationPersistence IApplication.Persistence => Persistence;

        IApplicationSerial IApplication.Serial => Serial;

        IApplicationUI IApplication.UI => UI;

        /// <summary>
        /// The server-utility interfaces reuse the same service objects as the general interfaces
        /// rather than separate instances.
        /// </summary>
        IServerUtilsApplicationHttp IServerUtilsApplication.Http => Http;

        IServerUtilsApplicationPersistence IServerUtilsApplication.Persistence => Persistence;

        IServerUtilsApplicationSerial IServerUtilsApplication.Serial => Serial;

        IServerUtilsApplicationUI IServerUtilsApplication.UI => UI;

        #endregion IApplication

        #region ICloningApplication

        public string RegisteredFrom => "branolio-windows";

        public IApplicationHttp Http { get; }

        public WindowsApplicationNavigation Navigation { get; }

        public IApplicationPersistence Persistence { get; }

        public PCApplicationSerial<CloningPage> Serial { get; }

        public WindowsApplicationUI UI { get; }

        /// <summary>
        /// The desktop app is not started by another app, so it never gets chain data.
        /// </summary>
        public bool TryGetChainData(out string chainData)
        {
            chainData = null;
            return false;
        }

        #endregion ICloningApplication

        /// <summary>
        /// Shutdown is handed to UI.Invoke because WPF requires Application.Shutdown on the
        /// dispatcher's own thread.
        /// </summary>
        public void Close() => UI.Invoke(Shutdown);

        /// <summary>
        /// Starts the program again and closes this one (after a dependency was installed).
        /// </summary>
        public void Restart()
        {
            // The new process starts before this one closes, so both run briefly side by side.
            System.Diagnostics.Process.Start(Assembly.GetEntryAssembly().Location);
            Close();
        }

        /// <summary>
        /// With tryParents true, a missing culture falls back to its parent; for example, with no
        /// de-DE set, the de or neutral resources are used.
        /// </summary>
        public Dictionary<string, string> GetResourceDictionary(ResourceManager resourceManager) =>
            resourceManager
            .GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true)
            .OfType<System.Collections.DictionaryEntry>()
            .ToDictionary(
                entry => entry.Key.ToString(),
                entry => entry.Value.ToString());

        public async Task ModelListFetchErrorAsync(string error, ErrorCode? code)
        {
            await Logger.E(LogTag.Cloning, code, error);
            // The error is logged before the user is sent back to email login.
            await Navigation.NavigateToAsync(new CloningPage.EmailLogin());
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            DispatcherUnhandledException += Current_DispatcherUnhandledException;
            // Log files, the error boxes of logged errors and the crash report of the PC layer.
            PCLogging.SetupLogger(() => this.ToServerUtils(), VALLATIA.Windows.WPFLogging.MessageBox);

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var versionString = (version == null) ? "Version unknown" : $"Version {version}";

            Logger.I(LogTag.OperationSystem, versionString);

            HttpClientExtensions.UserAgent = NativeMethods.GetUserAgent();

            Logger.G();
        }

        /// <summary>
        /// In this async void handler, Handled is set before the first await, so WPF sees it as
        /// handled when the handler returns and does not end the app; setting it after the await
        /// would be too late.
        /// </summary>
        private static async void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The selector lambda pulls the exception out of the event args for the shared
            // handler.
            await PCLogging.HandleExceptionAsync(
                Current.ToServerUtils(),
                false,
                e,
                ev => ev.Exception);
        }
    }
}
