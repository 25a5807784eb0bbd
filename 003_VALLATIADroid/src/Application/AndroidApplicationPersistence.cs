using System.IO;
using Android.Content;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.Application;

namespace VALLATIA.Droid.Application
{
    /// <summary>
    /// What the app keeps between runs: a JSON object in the file settings.json of the app's
    /// files directory, kept in memory and written again at each change.
    /// </summary>
    public sealed class AndroidApplicationPersistence : KeyValuePersistence
    {
        private readonly string file;
        private readonly JObject values;

        public AndroidApplicationPersistence(Context context)
        {
            file = Path.Combine(context.FilesDir.AbsolutePath, "settings.json");
            values = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        protected override string Get(string key)
        {
            lock (values)
                return (string)values[key];
        }

        protected override void Set(string key, string value)
        {
            lock (values)
            {
                if (value == null) values.Remove(key);
                else values[key] = value;
                File.WriteAllText(file, values.ToString(Formatting.None));
            }
        }
    }
}
