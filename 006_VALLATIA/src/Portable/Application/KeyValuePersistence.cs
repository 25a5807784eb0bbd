using System;
using System.Globalization;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Portable.Application
{
    /// <summary>
    /// What an app keeps between runs, as string values under keys; a front end gives the
    /// store.
    /// </summary>
    public abstract class KeyValuePersistence : IApplicationPersistence
    {
        #region IServerUtilsApplicationPersistence

        public virtual string RetrieveRawToken() => Get("Token");

        /// <summary>
        /// The serial of the preferred tool, the one the client reports to the server.
        /// </summary>
        public string RetrieveSerial() => Get("PreferredSerial");

        public string RetrieveBrokenKeys() => Get("BrokenKeys");

        public void StoreBrokenKeys(string value) => Set("BrokenKeys", value);

        public void StoreCache(string key, string value) => Set("Cache." + key, value);

        public virtual void StoreToken(string token) => Set("Token", token);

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
            Set("PreferredAddress", address.Value == null ? null : Convert.ToBase64String(address.Value));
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
            return new PreferredDevice(DeviceType.FromServerString(type).GetValueOrDefault(), Get("PreferredSerial"),
                new BluetoothAddress(address == null ? null : Convert.FromBase64String(address)),
                ToDateTime(Get("FirmwarePopupTime")));
        }

        public bool RetrieveStakDisclaimer(StakApp.Name app) => Get($"Stak.{app}.Disclaimer") == true.ToString();

        public string RetrieveStakExecName(StakApp.Name app) => Get($"Stak.{app}.ExecName");

        public DateTime? RetrieveStakExecUpdatesTime(StakApp.Name app) => ToDateTime(Get($"Stak.{app}.ExecUpdatesTime"));

        public string RetrieveStakVersion(StakApp.Name app) => Get($"Stak.{app}.Version");

        public string RetrieveUser() => Get("User");

        public bool TryRetrieveToken(ref string token)
        {
            var stored = RetrieveRawToken();
            if (string.IsNullOrEmpty(stored)) return false;
            token = stored;
            return true;
        }

        #endregion

        protected abstract string Get(string key);

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        protected abstract void Set(string key, string value);

        private static string ToString(DateTime time) => time.ToString("o", CultureInfo.InvariantCulture);

        private static DateTime? ToDateTime(string value) =>
            value == null ? (DateTime?)null : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}
