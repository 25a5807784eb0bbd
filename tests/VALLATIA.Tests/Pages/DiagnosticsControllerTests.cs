using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.Controller.Pages;
using Xunit;

namespace VALLATIA.Tests.Pages
{
    [Collection(ServerCollection.Name)]
    public sealed class DiagnosticsControllerTests : IDisposable
    {
        private readonly ServerStandIn server = new ServerStandIn();

        public void Dispose() => server.Dispose();

        [Fact]
        public void SendingTheLogsUploadsThemToTheServer()
        {
            var send = new FakeControl();
            new DiagnosticsController(new PagesApp(server.Login("demo@example.com", "demo1234").Token).Object, new FakeControl(), send).Setup();

            send.CallClick();

            var logs = Wait.For(() =>
            {
                var all = JArray.Parse(new HttpClient().GetStringAsync(server.Uri + "/debug/logs").Result);
                return all.Count > 0 ? all : null;
            });
            Assert.Contains("user_sent", logs.Single().ToString());
            Assert.False(send.Enabled.Value);
        }
    }
}
