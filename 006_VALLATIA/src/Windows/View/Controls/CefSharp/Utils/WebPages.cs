using System.Net;
using Newtonsoft.Json;

namespace VALLATIA.Windows.View.Controls.CefSharp.Utils
{
    public static class WebPages
    {
        /// <summary>
        /// A page telling that the address could not be loaded: it shows the details and a button
        /// with the label that loads the address again, as it does by itself after the delay (ms).
        /// </summary>
        public static string GetErrorPageHtml(string failedUrl, int delay, string buttonLabel, string errorDetails)
        {
            var url = JsonConvert.ToString(failedUrl ?? string.Empty);
            return "<html><body style=\"font-family:sans-serif;text-align:center\">"
                   + $"<p>{WebUtility.HtmlEncode(errorDetails)}</p>"
                   + $"<button onclick='location.href={url}'>{WebUtility.HtmlEncode(buttonLabel)}</button>"
                   + $"<script>setTimeout(function () {{ location.href = {url}; }}, {delay});</script>"
                   + "</body></html>";
        }
    }
}
