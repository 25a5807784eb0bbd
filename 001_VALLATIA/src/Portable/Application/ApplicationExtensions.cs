/*
 * Looks up serial numbers from the server and handles forced re-login. Bluetooth serials go
 * through one lazily created cache that all callers share under a lock, and the cache fetches
 * missing entries through the same server roundtrip used for USB-link serials. Reauthentication
 * clears the stored token and cookies, disables the menu and returns to the first page.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Server;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.Properties;

namespace VALLATIA.Portable.Application
{
    public static class ApplicationExtensions
    {
        #region bluetooth

        /// <summary>
        /// Guards both the one-time creation of BluetoothSerialCache and every lookup in it, so
        /// concurrent callers never build two caches.
        /// </summary>
        private static readonly object CacheLock = new object();
        private static ApplicationPersistenceStringCache BluetoothSerialCache;

        public static string GetBluetoothSerialByAddress(this IServerUtils utils, BluetoothAddress address)
        {
            // An address with no bytes gets the placeholder straight away and never reaches the
            // cache or the server.
            if (address.Value == null)
            {
                return "...";
            }
            lock (CacheLock)
            {
                // The cache is built with the utils of the first call only; later calls reuse it
                // even when they pass different utils.
                BluetoothSerialCache = BluetoothSerialCache?? new ApplicationPersistenceStringCache(utils, GetBluetoothSerialByAddressFromServer);
                // The cache key is the serialized address bytes, and "..." is the default passed
                // in for the lookup.
                return BluetoothSerialCache.TryGetValueWithDefault(ByteArraySerializer.Convert(address.Value), "...");
            }
        }

        /// <summary>
        /// Called by the cache for each address it needs to fetch; the reply's "serial" field is
        /// turned into a string.
        /// </summary>
        private static AsyncFlow<string> GetBluetoothSerialByAddressFromServer(IServerUtils utils, string address)
        {
            var message = utils.CreateJSONMessage(null);
            message["cmd"] = "accessory_serial";
            message["model"] = Invariant.MiniBle;
            message["mac"] = address;
            return
                from json in utils.PostJSONRoundtripAsync("crack_service", message)
                select ((object) json["serial"]).ToString();
        }

        /// <summary>
        /// The serial of the OBD device with the serial ID of its USB link (8 hex digits), as the
        /// server knows it.
        /// </summary>
        public static AsyncFlow<string> GetSerialFromExtSerial(this IServerUtilsApplication application, string extSerial)
        {
            var utils = application.ToServerUtils();
            var message = utils.CreateJSONMessage("ext_serial");
            message["ext_serial"] = extSerial;
            // The cast to string yields null when the reply has no "serial" field.
            return utils.PostJSONRoundtripAsync("crack_service", message).Select(json => (string)json["serial"]);
        }

        #endregion

        #region auth 

        /// <summary>
        /// The token and cookies are cleared and the menu is disabled before navigation starts. The
        /// error is logged first, with a wait on the log call.
        /// </summary>
        public static async Task ReauthenticateAsync<TN>(this IApplication<TN> application) where TN : class, INavigationPage
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            Logger.G("prelude");
            await
                Logger.E(LogTag.Server, ErrorCode.TokenInvalidOrExpired,
                    "Reauthenticate!");
            EmailLoginController.ClearCookiesAndLogout(application);
            Logger.G("stored blank");
            application.UI.DisableMenu();
            await application.Navigation.NavigateToAsync(application.Navigation.Helper.FirstPage);
            Logger.G("run");
        }

        #endregion
    }
}
