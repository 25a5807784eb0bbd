/*
 * An immutable description of a client whose os, version and serial are required, while appname
 * and device may be null.
 */
using System;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Portable.Model.Server
{
    public struct Client
    {
        /// <summary>
        /// Chaining to this() gives every backing field a default before the private setters run,
        /// as a struct needs; a null os, version or serial throws ArgumentNullException.
        /// </summary>
        public Client(
            String os, String version, String serial, String appname, JObject? device = default
        ) : this()
        {
            Serial = serial ?? throw new ArgumentNullException(nameof(serial));
            Device = device;
            Version = version ?? throw new ArgumentNullException(nameof(version));
            Os = os ?? throw new ArgumentNullException(nameof(os));

            AppName = appname;
        }

        public String AppName { get; private set; }
        public JObject? Device { get; private set; }

        public String Os { get; private set; }
        public String Serial { get; private set; }
        public String Version { get; private set; }
    }
}
