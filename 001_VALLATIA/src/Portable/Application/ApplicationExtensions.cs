using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Server;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.Shared.Server;
using VALLATIA.Portable.Properties;

namespace VALLATIA.Portable.Application
{
    public static class ApplicationExtensions
    {
        #region bluetooth

        private static readonly object CacheLock = new object();
        private static ApplicationPersistenceStringCache BluetoothSerialCache;

        public static string GetBluetoothSerialByAddress(this IApplication application, BluetoothAddress address)
        {
            if (address.Value == null)
            {
                return "...";
            }
            lock (CacheLock)
            {
                BluetoothSerialCache = BluetoothSerialCache?? new ApplicationPersistenceStringCache(application, GetBluetoothSerialByAddressFromServer);
                return BluetoothSerialCache.TryGetValueWithDefault(ByteArraySerializer.Convert(address.Value), "...");
            }
        }

        private static AsyncFlow<string> GetBluetoothSerialByAddressFromServer(IApplication application, string address)
        {
            var client = application.Http.GetClient();
            var message = client.CreateJSONMessage(null);
            message["cmd"] = "accessory_serial";
            message["model"] = Invariant.MiniBle;
            message["mac"] = address;
            var pair =
                from token in AsyncFlow.LiftFlow(application.Persistence.RetrieveToken())
                from stream in VALLATIA.Portable.Server.HttpClientJSONExtensions.PostJSONAsync("crack_service", message, CancellationToken.None, token, true)
                select Tuple.Create(token, stream);

            return
                from pair1 in pair
                from json in pair1.Item2.ReceiveJSONAsync(CancellationToken.None, _ => { })
                select ((object) json["serial"]).ToString();
        }

        #endregion

        #region auth 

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
