using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VALLATIA.Tests
{
    /// <summary>
    /// Tests that start the web-service stand-in set VALLATIA_SERVER_URI for the whole process, so
    /// they run alone.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public sealed class ServerCollection
    {
        public const string Name = "Server stand-in";
    }

    /// <summary>
    /// Runs stubs/Server on a free port with its seed data (kept in memory) and points the code at
    /// it; plain HTTP helpers let a test sign in and read what the server stored.
    /// </summary>
    public sealed class ServerStandIn : IDisposable
    {
        private readonly Process process;
        private readonly HttpClient http = new HttpClient();

        /// <summary>
        /// The seed data is that of stubs/Server, changed by <paramref name="seed"/> when given.
        /// </summary>
        public ServerStandIn(Action<JObject> seed = null)
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(ServerStandIn).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "Server", "seed.json")))
                dir = dir.Parent ?? throw new InvalidOperationException("stubs/Server not found");
            var stub = Path.Combine(dir.FullName, "stubs", "Server");
            var exe = Directory.GetFiles(Path.Combine(stub, "bin"), "Server.exe", SearchOption.AllDirectories)[0];
            var data = Path.Combine(stub, "seed.json");
            if (seed != null)
            {
                var json = JObject.Parse(File.ReadAllText(data));
                seed(json);
                File.WriteAllText(data = Path.GetTempFileName(), json.ToString());
            }
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port 0 --data \"{data}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ", StringComparison.Ordinal))
            {
            }
            Uri = line?.Substring("listening on ".Length).TrimEnd('/') ?? throw new InvalidOperationException("the server stand-in did not start");
            Environment.SetEnvironmentVariable("VALLATIA_SERVER_URI", Uri);
        }

        public string Uri { get; }

        /// <summary>
        /// Signs in by e-mail; the token, or null with the status when refused.
        /// </summary>
        public (HttpStatusCode Status, string Token) Login(string email, string password)
        {
            var body = new JObject { ["identifier"] = email, ["password"] = password }.ToString();
            var response = http.PostAsync(Uri + "/auth/local", new StringContent(body, Encoding.UTF8, "application/json")).Result;
            var json = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            return (response.StatusCode, response.IsSuccessStatusCode ? (string)json["token"] : null);
        }

        /// <summary>
        /// The profile the server holds for the token.
        /// </summary>
        public JObject Profile(string token)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, Uri + "/users/myprofile");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return JObject.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            http.Dispose();
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
        }
    }
}
