using System;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;

namespace VALLATIA.Portable
{
    /// <summary>
    /// Where the web service and the OBD relay are. Each value comes from an environment
    /// variable, else from the application's config file (appSettings, same key).
    /// </summary>
    public static class ServerSettings
    {
        /// <summary>
        /// The web service's base address, without a trailing slash (VALLATIA_SERVER_URI).
        /// </summary>
        public static string Uri => Get("VALLATIA_SERVER_URI", "http://localhost:8080").TrimEnd('/');

        public static bool IsStaging => Get("VALLATIA_STAGING", "false") == "true";

        /// <summary>
        /// The OBD web app's address (VALLATIA_ELLAZA_URI); the web service's one when unset.
        /// </summary>
        public static string EllazaUri => Get("VALLATIA_ELLAZA_URI", Uri).TrimEnd('/');

        /// <summary>
        /// The host of the OBD relay (VALLATIA_RELAY_HOST).
        /// </summary>
        public static string EllazaUSBPassthrough => Get("VALLATIA_RELAY_HOST", "passthrough.obd-relay.example");

        public static int[] EllazaUSBPassthroughTcpPorts => Ports("VALLATIA_RELAY_TCP_PORTS", "46329,80");

        public static int[] EllazaUSBPassthroughWebSocketsPorts => Ports("VALLATIA_RELAY_WS_PORTS", "443,10001");

        /// <summary>
        /// Other addresses the web view may open itself (VALLATIA_WEBVIEW_ACCEPT).
        /// </summary>
        public static Regex WebViewAcceptUriRE => new Regex(Get("VALLATIA_WEBVIEW_ACCEPT", "^(about:|data:)"));

        /// <summary>
        /// The asset path of the font the web view pages are given (VALLATIA_FONT); none when unset.
        /// </summary>
        public static string mCustomFontTrueType => Get("VALLATIA_FONT", null);

        private static string Get(string key, string otherwise)
        {
            var value = Environment.GetEnvironmentVariable(key);
            if (string.IsNullOrEmpty(value))
            {
                try
                {
                    value = ConfigurationManager.AppSettings[key];
                }
                catch (ConfigurationErrorsException)
                {
                }
            }
            return string.IsNullOrEmpty(value) ? otherwise : value;
        }

        private static int[] Ports(string key, string otherwise) => Get(key, otherwise).Split(',').Select(int.Parse).ToArray();
    }

    public static class VersionInfo
    {
#if DEBUG
        public const bool IsDebug = true;
#else
        public const bool IsDebug = false;
#endif
    }
}
