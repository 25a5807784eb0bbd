using System;
using System.IO;
using Android.Host;
using VALLATIA.Droid;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Tests.Pages;
using Xunit;

namespace VALLATIA.Tests.Android
{
    /// <summary>
    /// The Android app as the host of the Android stand-in starts it, against the server stand-in;
    /// each test starts the activity afresh, with no settings kept.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public sealed class AndroidAppTests : IDisposable
    {
        private readonly ServerStandIn server = new ServerStandIn();

        public AndroidAppTests()
        {
            var files = Path.Combine(Path.GetDirectoryName(typeof(MainActivity).Assembly.Location), "files");
            if (Directory.Exists(files))
                Directory.Delete(files, true);
            ActivityHost.Start(typeof(MainActivity));
        }

        public void Dispose()
        {
            ActivityHost.Execute("quit");
            server.Dispose();
        }

        private static CloningPage Page => ((ObservableProperty<CloningPage>)App.Current.Navigation.CurrentPage).Value;

        private static void LogIn()
        {
            ActivityHost.Execute("type txtEmail demo@example.com");
            ActivityHost.Execute("type txtPassword demo1234");
            ActivityHost.Execute("click btnSignIn");
        }

        [Fact]
        public void TheStartShowsTheEmailLoginAndTheStandInUserGoesOnToTheActionChoice()
        {
            Assert.IsType<CloningPage.EmailLogin>(Page);
            Assert.Contains("#btnSignIn", ActivityHost.Report());
            LogIn();
            Assert.NotNull(Wait.For(() => Page as CloningPage.ActionChoice));
        }

        [Fact]
        public void TheMenuOpensTheProfileWithTheUsersProducts()
        {
            LogIn();
            Wait.For(() => Page as CloningPage.ActionChoice);
            ActivityHost.Execute("click MyProfileLabel");
            Assert.NotNull(Wait.For(() => ActivityHost.Report() is var shown && shown.Contains("== My profile ==") && shown.Contains("88400000001") ? shown : null));
        }
    }
}
