using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Moq;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Controller.Pages.Profile.States;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Tests.Pages;
using Xunit;

namespace VALLATIA.Tests.Server
{
    /// <summary>
    /// The e-mail login page, the token and the client's identity against the server stand-in;
    /// the application keeps the token it is given.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public sealed class LoginTests : IDisposable
    {
        private static readonly Client Client = new Client("TestOS 1.0", "9.8.7", "SERIAL-0001", "VALLATIA.Tests");

        private readonly ServerStandIn server = new ServerStandIn();
        private readonly PagesApp app = new PagesApp();
        private readonly FakeControl email = new FakeControl(), password = new FakeControl(), login = new FakeControl(), remember = new FakeControl();
        private readonly List<LogEventArgs> logged = new List<LogEventArgs>();
        private string token;

        public LoginTests()
        {
            app.Persistence.Setup(p => p.StoreToken(It.IsAny<string>())).Callback<string>(t => token = t);
            app.Persistence.Setup(p => p.RetrieveRawToken()).Returns(() => token);
            var http = new Mock<IApplicationHttp>();
            http.Setup(h => h.GetClient()).Returns(Client);
            Mock.Get(app.Object).As<IServerUtilsApplication>().Setup(a => a.Http).Returns(http.Object);
            Logger.Logging += OnLogging;
        }

        public void Dispose()
        {
            Logger.Logging -= OnLogging;
            server.Dispose();
        }

        private IServerUtils Utils => app.Object.ToServerUtils();

        private void OnLogging(object sender, LogEventArgs e)
        {
            lock (logged)
                logged.Add(e);
        }

        private void Open()
        {
            var page = new FakePage();
            new CloningEmailLoginController(app.Object, page, email, password, login, remember, new FakeControl(), new FakeControl());
            page.Load();
        }

        private void LogIn(string user, string secret, bool rememberMe = false)
        {
            Open();
            email.Text.Value = user;
            password.Text.Value = secret;
            remember.IsChecked.Value = rememberMe;
            login.CallClick();
        }

        [Fact]
        public void LoginStoresTheTokenAndGoesOnToTheActionChoice()
        {
            LogIn("demo@example.com", "demo1234", rememberMe: true);

            Assert.IsType<CloningPage.ActionChoice>(Wait.For(() => app.Pages.FirstOrDefault()));
            Assert.Equal("demo@example.com", (string)server.Profile(token)["email"]);
            app.Persistence.Verify(p => p.StoreUserAndPassword("demo@example.com", "demo1234"));
        }

        [Fact]
        public void AWrongPasswordStaysOnThePageWithTheServersError()
        {
            LogIn("demo@example.com", "wrong");

            var shown = Wait.For(() => { lock (logged) return logged.FirstOrDefault(e => e.ErrorCode != null); });
            Assert.Equal("Identifier or password invalid", shown?.Message);
            Assert.Null(token);
            Assert.Empty(app.Pages);
            Assert.True(login.Enabled.Value && email.Enabled.Value);
        }

        [Fact]
        public async Task AnExpiredOrMissingTokenIsWhatTheProfileLogsInAgainOn()
        {
            token = "expired-token";
            var expired = Assert.IsType<Failed<User>>(await Utils.GetUserDataAsync());
            token = null;
            var missing = Assert.IsType<Failed<User>>(await Utils.GetUserDataAsync());

            Assert.Equal((ErrorCode.NotLoggedIn, "Token expired"), (expired.Code.Value, expired.Error));
            Assert.Equal("Empty token", missing.Error);
        }

        [Fact]
        public async Task AWebViewGetsAFreshTokenFromTheLoginsSession()
        {
            LogIn("demo@example.com", "demo1234");
            var first = Wait.For(() => app.Pages.Count > 0 ? token : null);

            var fresh = Assert.IsType<Success<string>>(await Utils.FetchAndStoreTokenFlow());

            Assert.NotEqual(first, fresh.Value);
            Assert.Equal(fresh.Value, token);
        }

        [Fact]
        public void ChainDataLogsInWithoutTheAccountPages()
        {
            var chainData = server.Login("other@example.com", "other1234").Token;
            Mock.Get(app.Object).Setup(a => a.TryGetChainData(out chainData)).Returns(true);

            Open();

            Assert.IsType<CloningPage.ActionChoice>(Wait.For(() => app.Pages.FirstOrDefault()));
            Assert.Equal(chainData, token);
            Mock.Get(app.Object.UI).Verify(u => u.HasChainFile());
        }

        [Fact]
        public async Task LogsReachTheServerWithTheClientsIdentity()
        {
            await Logger.SendLogAsync(Utils, "app_logs.user_sent", new JObject { ["note"] = "identity" }, () => new[] { "a line" });

            var sent = JArray.Parse(new HttpClient().GetStringAsync(server.Uri + "/debug/logs").Result).Single()["message"];
            var identity = new JObject { ["appName"] = Client.AppName, ["device"] = null, ["os"] = Client.Os, ["serial"] = Client.Serial, ["version"] = Client.Version };
            Assert.Equal(identity, sent["client"], JToken.EqualityComparer);
            Assert.Equal(new JArray("a line"), sent["log"], JToken.EqualityComparer);
        }

        [Fact]
        public async Task AnOBDDevicesSerialComesFromItsUSBSerial()
        {
            token = server.Login("demo@example.com", "demo1234").Token;

            var serial = await app.Object.GetSerialFromExtSerial(0x1A2B.ToString("X8")) as Success<string>;

            Assert.Equal("OBD00000001", serial?.Value);
        }

        [Fact]
        public async Task ReauthenticationForgetsTheTokenAndGoesBackToTheLogin()
        {
            token = "a-token";

            await app.Object.ReauthenticateAsync();

            Assert.Null(token);
            Assert.IsType<CloningPage.EmailLogin>(app.Pages.Single());
        }
    }
}
