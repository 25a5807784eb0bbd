using Android.OS;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Model.Server;

namespace VALLATIA.Droid.Application
{
    /// <summary>
    /// The app's identity towards the server: the Android version, the app's version and package,
    /// and the serial of the preferred tool.
    /// </summary>
    public sealed class AndroidApplicationHttp : IApplicationHttp
    {
        private readonly IApplicationPersistence persistence;

        public AndroidApplicationHttp(IApplicationPersistence persistence)
        {
            this.persistence = persistence;
        }

        public Client GetClient() => new Client("Android " + (int)Build.VERSION.SdkInt, typeof(AndroidApplicationHttp).Assembly.GetName().Version.ToString(),
            persistence.RetrieveSerial() ?? string.Empty, Android.App.Application.Context.PackageName);
    }
}
