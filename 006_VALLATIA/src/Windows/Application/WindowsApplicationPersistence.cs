using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Windows.Properties;

namespace VALLATIA.Windows.Application
{
    /// <summary>
    /// What the desktop app keeps between runs: the token through <see cref="TokenUtils"/>, every
    /// other value in the JSON object of <see cref="Settings.Values"/>.
    /// </summary>
    public sealed class WindowsApplicationPersistence : IApplicationPersistence
    {
        #region IServerUtilsApplicationPersistence

        public string RetrieveRawToken() => TokenUtils.Retrieve();

        /// <summary>
        /// The serial of the preferred tool, the one the client reports to the server.
        /// </summary>
        public string RetrieveSerial() => Get("PreferredSerial");

        public string RetrieveBrokenKeys() => Get("BrokenKeys");

        public void StoreBrokenKeys(string value) => Set("BrokenKeys", value);

        public void StoreCache(string key, string value) => Set("Cache." + key, value);

        public void StoreToken(string token) => TokenUtils.Store(token);

        public bool TryRetrieveCache(string key, out string value)
        {
            value = Get("Cache." + key);
            return value != null;
        }

        #endregion

        #region IApplicationPersistence

        public void StoreDisclaimer(bool value) => Set("Disclaimer", value.ToString());

        public void StoreFirmwarePopupTime(DateTime time) => Set("FirmwarePopupTime", ToString(time));

        public void StoreFirmwareUpdatesTime(DateTime value) => Set("FirmwareUpdatesTime", ToString(value));

        public void StoreFirmwareVersion(DeviceType deviceType, string version) => Set("FirmwareVersion." + deviceType, version);

        public void StorePreferredDevice(DeviceType deviceType, string serial, BluetoothAddress address)
        {
            Set("PreferredType", deviceType.ToString());
            Set("PreferredSerial", serial);
            Set("PreferredAddress", address.Value == null ? null : JsonConvert.SerializeObject(address));
        }

        public void StoreUserAndPassword(string user, string password)
        {
            Set("User", user);
            Set("Password", password);
        }

        public void StoreStakDisclaimer(StakApp.Name app, bool value) => Set($"Stak.{app}.Disclaimer", value.ToString());

        public void StoreStakExecName(StakApp.Name app, string value) => Set($"Stak.{app}.ExecName", value);

        public void StoreStakExecUpdatesTime(StakApp.Name app, DateTime value) => Set($"Stak.{app}.ExecUpdatesTime", ToString(value));

        public void StoreStakVersion(StakApp.Name app, string value) => Set($"Stak.{app}.Version", value);

        public bool RetrieveDisclaimer() => Get("Disclaimer") == true.ToString();

        public DateTime? RetrieveFirmwareUpdatesTime() => ToDateTime(Get("FirmwareUpdatesTime"));

        public string RetrieveFirmwareVersion(DeviceType deviceType) => Get("FirmwareVersion." + deviceType);

        public string RetrievePassword() => Get("Password");

        /// <summary>
        /// Null when no tool was ever preferred.
        /// </summary>
        public PreferredDevice RetrievePreferredDevice()
        {
            var type = Get("PreferredType");
            if (type == null) return null;
            var address = Get("PreferredAddress");
            return new PreferredDevice((DeviceType)Enum.Parse(typeof(DeviceType), type), Get("PreferredSerial"),
                address == null ? default(BluetoothAddress) : JsonConvert.DeserializeObject<BluetoothAddress>(address),
                ToDateTime(Get("FirmwarePopupTime")));
        }

        public bool RetrieveStakDisclaimer(StakApp.Name app) => Get($"Stak.{app}.Disclaimer") == true.ToString();

        public string RetrieveStakExecName(StakApp.Name app) => Get($"Stak.{app}.ExecName");

        public DateTime? RetrieveStakExecUpdatesTime(StakApp.Name app) => ToDateTime(Get($"Stak.{app}.ExecUpdatesTime"));

        public string RetrieveStakVersion(StakApp.Name app) => Get($"Stak.{app}.Version");

        public string RetrieveUser() => Get("User");

        public bool TryRetrieveToken(ref string token)
        {
            var stored = TokenUtils.Retrieve();
            if (string.IsNullOrEmpty(stored)) return false;
            token = stored;
            return true;
        }

        #endregion

        private static string Get(string key) => (string)JObject.Parse(Settings.Default.Values)[key];

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        private static void Set(string key, string value)
        {
            var values = JObject.Parse(Settings.Default.Values);
            if (value == null) values.Remove(key);
            else values[key] = value;
            Settings.Default.Values = values.ToString(Formatting.None);
            Settings.Default.Save();
        }

        private static string ToString(DateTime time) => time.ToString("o", CultureInfo.InvariantCulture);

        private static DateTime? ToDateTime(string value) =>
            value == null ? (DateTime?)null : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}
