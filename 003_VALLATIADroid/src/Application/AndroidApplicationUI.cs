using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using VALLATIA.Droid.Controls;
using VALLATIA.DroidLibrary;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid.Application
{
    /// <summary>
    /// The activity's user interface as the shared code sees it. Android shows no header: the
    /// battery, device, progress and back button are left to the pages, and a web page's header
    /// buttons are the items of its options menu.
    /// </summary>
    public sealed class AndroidApplicationUI<TActivity> : IApplicationUI where TActivity : AndroidMainActivity<TActivity, CloningPage>
    {
        private readonly ObservableProperty<bool> obdEnabled = new ObservableProperty<bool>(false);
        private readonly ObservableProperty<bool> precodingEnabled = new ObservableProperty<bool>(false);
        private readonly ObservableProperty<bool> walletVisible = new ObservableProperty<bool>(true);

        public AndroidApplicationUI(TActivity activity)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
        }

        public TActivity Activity { get; }

        #region IApplicationUI

        BatteryState? IApplicationUI.BatteryState { set { } }

        /// <summary>
        /// Android has its own back key.
        /// </summary>
        bool IApplicationUI.BackButtonVisibility { set { } }

        public string CustomMiniName => "884 Mini";

        string IApplicationUI.DeviceLabel { set { } }

        public bool IsMobile => true;

        public bool IsVisible => Activity.IsVisible;

        ProgressState IApplicationUI.ProgressState { set { } }

        public int WidthInPx => Activity.Resources.DisplayMetrics.WidthPixels;

        /// <summary>
        /// No file is chosen on Android: as if the user cancelled.
        /// </summary>
        public string ChooseFile() => null;

        public void DisableIcons(bool disable)
        {
        }

        /// <summary>
        /// The side menu is hidden while disabled.
        /// </summary>
        public void DisableMenu() => ShowMenu(false);

        public void EditAppTitle(string title) => this.Invoke(() => Activity.Title = title);

        public void EnableMenu() => ShowMenu(true);

        public void HasChainFile() => this.Invoke(() => (Activity.FragmentManager.FindFragmentById(Resource.Id.menu_frame) as MenuFragment)?.HasChainFile());

        public void HideKeyboard() => this.Invoke(() =>
            ((InputMethodManager)Activity.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(Activity.Window.DecorView.WindowToken, HideSoftInputFlags.None));

        /// <summary>
        /// Waits for the UI thread; at once when already on it.
        /// </summary>
        public T Invoke<T>(Func<T> action)
        {
            var result = default(T);
            Android.App.Application.SynchronizationContext.Send(_ => result = action(), null);
            return result;
        }

        /// <summary>
        /// Posted to the UI thread even from it, as a page made in a fragment transaction may
        /// navigate at once: the next transaction runs after it.
        /// </summary>
        public Task<T> InvokeAsync<T>(Func<Task<T>> func)
        {
            var source = new TaskCompletionSource<T>();
            Android.App.Application.SynchronizationContext.Post(async _ =>
            {
                try
                {
                    source.SetResult(await func());
                }
                catch (Exception exception)
                {
                    source.SetException(exception);
                }
            }, null);
            return source.Task;
        }

        public bool IsLaunchedByOther() => Activity.IsLaunchedByOther();

        public IObservableProperty<bool> IsOBDEnabled() => obdEnabled;

        public IObservableProperty<bool> IsPrecodingEnabled() => precodingEnabled;

        public IObservableProperty<bool> IsWalletVisible() => walletVisible;

        public void OpenUrl(string url) => this.Invoke(() => Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url))));

        /// <summary>
        /// The side menu stays shown while enabled.
        /// </summary>
        public void ToggleMenu(bool? open)
        {
        }

        public void ToggleButtonCart(bool show, string url, string jsCallback, string badge)
        {
        }

        public void ToggleButtonCancel(bool show, string url, string jsCallback)
        {
        }

        public void ToggleButtonHelp(bool show, string url, string jsCallback)
        {
        }

        /// <summary>
        /// True for Yes, OK or Retry; going back from the dialog is No.
        /// </summary>
        public Task<bool> AskAsync(string question, Question responseType = Question.YesNo) => ShowDialogAsync(question, responseType);

        public Task MessageAsync(string message) => ShowDialogAsync(message, null);

        #endregion

        /// <summary>
        /// With no question the dialog has just OK; the task ends once the dialog is gone.
        /// </summary>
        private Task<bool> ShowDialogAsync(string message, Question? question) => this.InvokeAsync(() =>
        {
            var source = new TaskCompletionSource<bool>();
            var answer = false;
            int[] buttons;
            switch (question)
            {
                case Question.YesNo: buttons = new[] { Resource.String.yes, Resource.String.no }; break;
                case Question.RetryAbort: buttons = new[] { Resource.String.retry, Resource.String.abort }; break;
                default: buttons = new[] { Resource.String.ok, Resource.String.cancel }; break;
            }
            var builder = new AlertDialog.Builder(Activity).SetTitle(Activity.Title).SetMessage(message)
                .SetPositiveButton(Activity.GetString(buttons[0]), (sender, e) => answer = true);
            if (question != null)
                builder.SetNegativeButton(Activity.GetString(buttons[1]), (sender, e) => answer = false);
            var dialog = builder.Create();
            dialog.DismissEvent += (sender, e) => source.TrySetResult(answer);
            dialog.Show();
            return source.Task;
        });

        private void ShowMenu(bool show) => this.Invoke(() =>
        {
            var menu = Activity.FindViewById(Resource.Id.menu_frame);
            if (menu != null)
                menu.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        });
    }
}
