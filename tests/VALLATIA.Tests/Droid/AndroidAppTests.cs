using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;
using VALLATIA.Droid;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Tests.Pages;
using Xunit;

namespace VALLATIA.Tests.Droid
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
            // The device choice asks for Bluetooth every 200 ms: the host would wait for quiet.
            ActivityHost.MaxWaitMs = 1000;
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
            var pages = new List<CloningPage>();
            App.Current.Navigation.CurrentPage.Link(page =>
            {
                lock (pages)
                    pages.Add(page);
            });
            LogIn();
            Assert.NotNull(Wait.For(() =>
            {
                lock (pages)
                    return pages.OfType<CloningPage.ActionChoice>().FirstOrDefault();
            }));
        }

        [Fact]
        public void TheMenuOpensTheProfileWithTheUsersProductsAndTheirWalletLinkOpensTheWalletTillEditing()
        {
            LogIn();
            Wait.For(() => Page as CloningPage.ActionChoice);
            ActivityHost.Execute("click MyProfileLabel");
            Assert.NotNull(Wait.For(() => ActivityHost.Report() is var shown && shown.Contains("== My profile ==") && shown.Contains("88400000001") ? shown : null));

            ActivityHost.Execute("click goto_wallet_image_my_products");
            Assert.NotNull(Wait.For(() => ActivityHost.Report() is var shown && shown.Contains("/profile/wallet?lang=en&authentication_token=") ? shown : null));
            ActivityHost.Execute("click tabs 0");
            var editing = ActivityHost.Execute("menu Edit profile");
            Assert.Contains("\"My wallet\" (disabled)", editing);
            Assert.DoesNotContain("#goto_wallet_my_data", editing);
        }
    }
}
