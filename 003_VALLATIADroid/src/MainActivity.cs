using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using VALLATIA.Droid.Controller;
using VALLATIA.Droid.Controls;
using VALLATIA.Droid.Serial;
using VALLATIA.DroidLibrary;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid
{
    /// <summary>
    /// The app's start: it makes the application, the side menu, the tool manager and the bound
    /// OBD service, then shows the first page. The errors the log gives a code are shown to the
    /// user. The back key is the page's, else goes to the page before.
    /// </summary>
    [Activity(Label = "VALLATIA", MainLauncher = true)]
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
            Logger.Logging += OnLogging;
            Logger.UserLogging += OnUserLogging;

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
            Logger.Logging -= OnLogging;
            Logger.UserLogging -= OnUserLogging;
            menuLink?.Dispose();
            toolManager?.OnDestroy();
            UnbindService(obdServiceConnection);
            base.OnDestroy();
        }

        /// <summary>
        /// The settings are an item of the action bar.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != Resource.Id.settings)
                return false;
            App.Current.Navigation.NavigateToAsync(new CloningPage.Settings());
            return true;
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
                await Logger.E(exception);
            }
        }

        private void OnLogging(object sender, LogEventArgs e)
        {
            if (e.ErrorCode.HasValue)
                RunOnUiThread(() => Toast.MakeText(this, e.Message ?? e.ErrorCode.ToString(), ToastLength.Long).Show());
        }

        private Task OnUserLogging(object sender, LogEventArgs e)
        {
            OnLogging(sender, e);
            return Task.CompletedTask;
        }
    }
}
