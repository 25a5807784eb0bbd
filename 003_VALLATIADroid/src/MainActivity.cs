using System;
using Android.App;
using Android.Content;
using Android.OS;
using VALLATIA.Droid.Controller;
using VALLATIA.Droid.Controls;
using VALLATIA.Droid.Serial;
using VALLATIA.DroidLibrary;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid
{
    /// <summary>
    /// The app's start: it makes the application, the side menu, the tool manager and the bound
    /// OBD service, then shows the first page. The back key is the page's, else goes to the page
    /// before.
    /// </summary>
    [Activity(Label = "VALLATIA", MainLauncher = true, LaunchMode = LaunchMode.SingleTask)]
    public sealed class MainActivity : AndroidMainActivity<MainActivity, CloningPage>
    {
        private readonly OBDServiceConnection obdServiceConnection = new OBDServiceConnection();
        private IDisposable menuLink;
        private ToolManager toolManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.main);
            var app = new App<MainActivity>(this);
            App.Start(app);

            var menu = new MenuFragment();
            FragmentManager.BeginTransaction().Replace(Resource.Id.menu_frame, menu).Commit();
            FragmentManager.ExecutePendingTransactions();
            menuLink = app.Navigation.CurrentPage.Link(page =>
            {
                if (page != null)
                    menu.Navigated(page);
            });

            toolManager = new ToolManager(this);
            BindService(new Intent(this, typeof(OBDService)), obdServiceConnection, Bind.AutoCreate);
            app.Navigation.NavigateToAsync(app.Navigation.Helper.FirstPage);
        }

        protected override void OnDestroy()
        {
            menuLink?.Dispose();
            toolManager?.OnDestroy();
            UnbindService(obdServiceConnection);
            base.OnDestroy();
        }

        public override async void OnBackPressed()
        {
            var navigation = App.Current.Navigation;
            try
            {
                if (await navigation.CurrentView is IHandleBack page && await page.Back())
                    return;
                var previous = navigation.Helper.GetPreviousPage(await navigation.CurrentPage);
                if (previous == null)
                    base.OnBackPressed();
                else
                    await navigation.NavigateToAsync(previous);
            }
            catch (Exception exception)
            {
                await Portable.Log.Logger.E(exception);
            }
        }
    }
}
