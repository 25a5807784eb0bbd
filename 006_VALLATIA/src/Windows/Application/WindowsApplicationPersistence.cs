using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.Application;
using VALLATIA.Windows.Properties;

namespace VALLATIA.Windows.Application
{
    /// <summary>
    /// What the desktop app keeps between runs: the token through <see cref="TokenUtils"/>, every
    /// other value in the JSON object of <see cref="Settings.Values"/>.
    /// </summary>
    public sealed class WindowsApplicationPersistence : KeyValuePersistence
    {
        public override string RetrieveRawToken() => TokenUtils.Retrieve();

        public override void StoreToken(string token) => TokenUtils.Store(token);

        protected override string Get(string key) => (string)JObject.Parse(Settings.Default.Values)[key];

        protected override void Set(string key, string value)
        {
            var values = JObject.Parse(Settings.Default.Values);
            if (value == null) values.Remove(key);
            else values[key] = value;
            Settings.Default.Values = values.ToString(Formatting.None);
            Settings.Default.Save();
        }
    }
}
