using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Properties;

namespace VALLATIA.Portable.Server
{
    /// <summary>
    /// The one HTTP client of the application. It keeps the cookies the server sets (the session
    /// of a login) until <see cref="ClearCookies"/>.
    /// </summary>
    public static class HttpClientExtensions
    {
        private static readonly object ClientLock = new object();

        private static HttpClient client;

        /// <summary>
        /// The User-Agent of every request; set by the front end before the first one.
        /// </summary>
        public static string UserAgent { get; set; }

        public static HttpClient CreateClient()
        {
            lock (ClientLock)
            {
                if (client == null)
                {
                    client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
                    if (!string.IsNullOrWhiteSpace(UserAgent))
                        client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", UserAgent);
                }
                return client;
            }
        }

        /// <summary>
        /// Forgets the cookies: the next request goes out on a new client.
        /// </summary>
        public static void ClearCookies()
        {
            lock (ClientLock)
                client = null;
        }

        /// <summary>
        /// The body of a GET of the path on the web service; a status of 400 or more fails with the body.
        /// </summary>
        public static AsyncFlow<string> GetRoundtripAsync(string url) => GetAsync(url);

        private static async Task<CancellableFallible<string>> GetAsync(string url)
        {
            try
            {
                using (var response = await CreateClient().GetAsync($"{ServerSettings.Uri}/{url}"))
                {
                    var text = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                        return new Success<string>(text);
                    return new Failed<string>(text, Extensions.ServerUtils.ToErrorCode(response.StatusCode));
                }
            }
            catch (HttpRequestException e)
            {
                Logger.D(LogTag.Server, e);
                return new Failed<string>(Loc.Cannot_communicate_with_the_server, ErrorCode.WebException);
            }
            catch (TaskCanceledException e)
            {
                Logger.D(LogTag.Server, e);
                return new Failed<string>(e.Message, ErrorCode.GetRoundtripTaskCanceled);
            }
        }
    }
}
