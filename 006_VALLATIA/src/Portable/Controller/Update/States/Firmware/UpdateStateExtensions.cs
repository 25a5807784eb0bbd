using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Server;

namespace VALLATIA.Portable.Controller.Update.States.Firmware
{
    public static class UpdateStateExtensions
    {
        /// <summary>
        /// The update service is the web service of <see cref="ServerSettings.Uri"/>.
        /// </summary>
        private static string Url => ServerSettings.Uri + "/";

        public static async Task<CancellableFallible<byte[]>> UpdateGetRoundtripAsync(this string url)
        {
            Logger.I(LogTag.Server, $"Getting {url}");

            using (var request = new HttpRequestMessage(HttpMethod.Get, Url + url))
            {
                request.Headers.AcceptLanguage.Clear();
                request.Headers.AcceptLanguage.Add(new StringWithQualityHeaderValue(CultureInfo.CurrentUICulture.Name));
                using (var response = await HttpClientExtensions.CreateClient().SendAsync(request))
                {
                    Logger.I(LogTag.Server, $"Sent GET to {url}");

                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    var resultString = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                    var cutResult = Cut(resultString).ToReadableString();
                    Logger.D(LogTag.Server, $"Got a result: {cutResult}");
                    if (response.IsSuccessStatusCode)
                        return bytes.Success();
                    return resultString;
                }
            }
        }

        public static async Task<Fallible<string>> UploadFileRoundtripAsync(this string url, string filename, string contents)
        {
            var bytes = Encoding.UTF8.GetBytes(contents);
            return await url.UploadFileRoundtripAsync(filename, bytes);
        }

        public static async Task<Fallible<string>> UploadFileRoundtripAsync(this string url, string filename, byte[] bytes)
        {
            using (var content = new MultipartFormDataContent("----------------------------e02dceeab2a8"))
            {
                var byteArray = new ByteArrayContent(bytes);
                byteArray.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    FileName = Path.GetFileName(filename),
                    Name = "file[file]",
                };
                byteArray.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                content.Add(byteArray);

                Logger.D(LogTag.Server, $"Posting file to {url}, length: {bytes.Length}");
                using (var response = await HttpClientExtensions.CreateClient().PostAsync(Url + url, content))
                {
                    Logger.I(LogTag.Server, $"Sent POST to {url}");

                    var resultString = await response.Content.ReadAsStringAsync();
                    var cutResult = Cut(resultString).ToChromaticString();
                    Logger.D(LogTag.Server, $"Got a result: {cutResult}");
                    return response.IsSuccessStatusCode ? resultString.Success() : resultString.Failure();
                }
            }
        }

        private static string Cut(string resultString)
        {
            var len = Math.Min(resultString.Length, 200);
            return resultString.Substring(0, len);
        }
    }
}
