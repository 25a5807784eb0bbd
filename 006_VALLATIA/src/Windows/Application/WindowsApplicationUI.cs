using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Reactive;
using App = VALLATIA.Shared.App;

namespace VALLATIA.Windows.Application
{
    /// <summary>
    /// The desktop's user interface as the shared code sees it. The header and menu state is kept
    /// in observable properties that the main window shows; dialogs and calls run on the
    /// application's dispatcher.
    /// </summary>
    public sealed class WindowsApplicationUI : IApplicationUI
    {
        private readonly App app;
        private readonly ObservableProperty<bool> obdEnabled = new ObservableProperty<bool>(false);
        private readonly ObservableProperty<bool> precodingEnabled = new ObservableProperty<bool>(false);
        private readonly ObservableProperty<bool> walletVisible = new ObservableProperty<bool>(true);

        public WindowsApplicationUI(App app)
        {
            this.app = app ?? throw new ArgumentNullException(nameof(app));
            Title = new ObservableProperty<string>(app.Name);
        }

        #region Header and menu state

        public ObservableProperty<string> Title { get; }

        public ObservableProperty<string> Device { get; } = new ObservableProperty<string>("");

        public ObservableProperty<BatteryState?> Battery { get; } = new ObservableProperty<BatteryState?>(null);

        public ObservableProperty<bool> BackVisible { get; } = new ObservableProperty<bool>(false);

        public ObservableProperty<ProgressState> Progress { get; } = new ObservableProperty<ProgressState>(ProgressState.Hidden);

        public ObservableProperty<bool> MenuEnabled { get; } = new ObservableProperty<bool>(true);

        public ObservableProperty<bool> MenuOpen { get; } = new ObservableProperty<bool>(false);

        /// <summary>
        /// True once the login came from a chain file: the profile and logout entries are hidden.
        /// </summary>
        public ObservableProperty<bool> Chained { get; } = new ObservableProperty<bool>(false);

        /// <summary>
        /// The header buttons a web page asks for; null while hidden.
        /// </summary>
        public ObservableProperty<HeaderAction> Cart { get; } = new ObservableProperty<HeaderAction>(null);

        public ObservableProperty<HeaderAction> Cancel { get; } = new ObservableProperty<HeaderAction>(null);

        public ObservableProperty<HeaderAction> Help { get; } = new ObservableProperty<HeaderAction>(null);

        #endregion

        #region IApplicationUI

        BatteryState? IApplicationUI.BatteryState { set => Battery.Value = value; }

        bool IApplicationUI.BackButtonVisibility { set => BackVisible.Value = value; }

        public string CustomMiniName => "884 Mini";

        string IApplicationUI.DeviceLabel { set => Device.Value = value; }

        public bool IsMobile => false;

        public bool IsVisible => Invoke(() => app.MainWindow?.IsVisible == true);

        ProgressState IApplicationUI.ProgressState { set => Progress.Value = value; }

        public int WidthInPx => (int)SystemParameters.PrimaryScreenWidth;

        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        public string ChooseFile() => Invoke(() =>
        {
            var dialog = new OpenFileDialog();
            return dialog.ShowDialog(app.MainWindow) == true ? dialog.FileName : null;
        });

        /// <summary>
        /// Disabling hides the header buttons; the page shows again those it wants.
        /// </summary>
        public void DisableIcons(bool disable)
        {
            if (disable) Cart.Value = Cancel.Value = Help.Value = null;
        }

        public void DisableMenu() => MenuEnabled.Value = false;

        public void EditAppTitle(string title) => Title.Value = title;

        public void EnableMenu() => MenuEnabled.Value = true;

        public void HasChainFile() => Chained.Value = true;

        /// <summary>
        /// The desktop has no on-screen keyboard.
        /// </summary>
        public void HideKeyboard()
        {
        }

        public T Invoke<T>(Func<T> action) => app.Dispatcher.Invoke(action);

        public Task<T> InvokeAsync<T>(Func<Task<T>> func) => app.Dispatcher.InvokeAsync(func).Task.Unwrap();

        /// <summary>
        /// The desktop app is always started by the user.
        /// </summary>
        public bool IsLaunchedByOther() => false;

        public IObservableProperty<bool> IsOBDEnabled() => obdEnabled;

        public IObservableProperty<bool> IsPrecodingEnabled() => precodingEnabled;

        public IObservableProperty<bool> IsWalletVisible() => walletVisible;

        public void OpenUrl(string url) => Process.Start(url);

        public void ToggleMenu(bool? open) => MenuOpen.Value = open ?? !MenuOpen.Value;

        public void ToggleButtonCart(bool show, string url, string jsCallback, string badge) =>
            Cart.Value = show ? new HeaderAction(url, jsCallback, badge) : null;

        public void ToggleButtonCancel(bool show, string url, string jsCallback) =>
            Cancel.Value = show ? new HeaderAction(url, jsCallback, null) : null;

        public void ToggleButtonHelp(bool show, string url, string jsCallback) =>
            Help.Value = show ? new HeaderAction(url, jsCallback, null) : null;

        /// <summary>
        /// True for Yes or OK; the desktop has no Retry/Abort box, so that question asks OK/Cancel.
        /// </summary>
        public Task<bool> AskAsync(string question, Question responseType = Question.YesNo) => this.InvokeAsync(() =>
        {
            var result = MessageBox.Show(app.MainWindow, question, app.Name,
                responseType == Question.YesNo ? MessageBoxButton.YesNo : MessageBoxButton.OKCancel, MessageBoxImage.Question);
            return result == MessageBoxResult.Yes || result == MessageBoxResult.OK;
        });

        public Task MessageAsync(string message) => this.InvokeAsync(() =>
        {
            MessageBox.Show(app.MainWindow, message, app.Name);
        });

        #endregion

        /// <summary>
        /// A header button of a web page: a click opens the web app's address, or else runs the
        /// script.
        /// </summary>
        public sealed class HeaderAction
        {
            public HeaderAction(string url, string jsCallback, string badge)
            {
                Url = url;
                JsCallback = jsCallback;
                Badge = badge;
            }

            public string Url { get; }

            public string JsCallback { get; }

            public string Badge { get; }
        }
    }
}
