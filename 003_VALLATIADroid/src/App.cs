using System.Collections.Generic;
using System.Linq;
using System.Resources;
using VALLATIA.Droid.Application;
using VALLATIA.DroidLibrary;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;

namespace VALLATIA.Droid
{
    /// <summary>
    /// The running Android application, set by <see cref="MainActivity"/> when it is created.
    /// </summary>
    public static class App
    {
        public static App<MainActivity> Current { get; private set; }

        /// <summary>
        /// The shared code reaches the application through <see cref="Portable.App.Current"/>.
        /// </summary>
        internal static void Start(App<MainActivity> app)
        {
            Current = app;
            Portable.App.Current = app;
        }
    }

    /// <summary>
    /// The cloning application on Android, shown by its activity. Construction order matters: Http
    /// needs Persistence, Navigation needs UI, and Serial needs both.
    /// </summary>
    public sealed class App<TActivity> : ICloningApplication where TActivity : AndroidMainActivity<TActivity, CloningPage>
    {
        public App(TActivity activity)
        {
            Persistence = new AndroidApplicationPersistence(activity);
            Http = new AndroidApplicationHttp(Persistence);
            UI = new AndroidApplicationUI<TActivity>(activity);
            Navigation = new AndroidApplicationNavigation<TActivity>(UI);
            Serial = new AndroidApplicationSerial(Navigation, UI);
            UI.FollowPrecodingFeature(Serial.Controller);
        }

        #region IApplication

        public string Name => "Branolio Cloning Tool";

        IApplicationNavigation<CloningPage> IApplication<CloningPage>.Navigation => Navigation;

        IApplicationPersistence IApplication.Persistence => Persistence;

        IApplicationSerial IApplication.Serial => Serial;

        IApplicationUI IApplication.UI => UI;

        IServerUtilsApplicationHttp IServerUtilsApplication.Http => Http;

        IServerUtilsApplicationPersistence IServerUtilsApplication.Persistence => Persistence;

        IServerUtilsApplicationSerial IServerUtilsApplication.Serial => Serial;

        IServerUtilsApplicationUI IServerUtilsApplication.UI => UI;

        #endregion IApplication

        #region ICloningApplication

        public string RegisteredFrom => "branolio-android";

        public IApplicationHttp Http { get; }

        public AndroidApplicationNavigation<TActivity> Navigation { get; }

        public IApplicationPersistence Persistence { get; }

        public AndroidApplicationSerial Serial { get; }

        public AndroidApplicationUI<TActivity> UI { get; }

        /// <summary>
        /// The token of the user the app that started this one has signed in, handed over in the
        /// starting intent.
        /// </summary>
        public bool TryGetChainData(out string chainData)
        {
            chainData = UI.Activity.ChainData;
            return UI.Activity.IsLaunchedByOther();
        }

        #endregion ICloningApplication

        public void Close() => UI.Invoke(UI.Activity.Finish);

        public Dictionary<string, string> GetResourceDictionary(ResourceManager resourceManager) =>
            resourceManager
            .GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true)
            .OfType<System.Collections.DictionaryEntry>()
            .ToDictionary(
                entry => entry.Key.ToString(),
                entry => entry.Value.ToString());
    }
}
