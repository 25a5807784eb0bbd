using System.Windows;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Shared.Controller.WebApp.Pages;
using VALLATIA.Windows.Application;
using VALLATIA.Windows.Extensions;
using VALLATIA.Windows.View.Controls.CefSharp;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// A page of the web app (market, precoding tree, profile ...) in a <see cref="MyCefSharp"/>
    /// browser, driven by <see cref="WebViewGenericController"/>.
    /// </summary>
    public sealed class WebAppPage : CrossPage, IBrowser
    {
        private MyCefSharp browser;

        /// <param name="path">The page's path in the web app, as <see cref="CloningApplicationExtensions.WebAppUrl"/> takes it.</param>
        public WebAppPage(string path)
        {
            Visible = this.VisibleObservable();
            Enabled = this.EnabledObservable();
            new WebViewGenericController(Portable.App.Current, this, this, path);
        }

        public IObservableProperty<bool> Visible { get; }

        public IObservableProperty<bool> Enabled { get; }

        public int MarginRight
        {
            set => Margin = new Thickness(Margin.Left, Margin.Top, value, Margin.Bottom);
        }

        /// <summary>
        /// The first address makes the browser, which loads it once it is shown; later addresses
        /// load in it.
        /// </summary>
        public void Navigate(string url)
        {
            if (browser == null)
            {
                browser = new MyCefSharp(url);
                browser.LoadingEvent += (sender, e) =>
                    Portable.App.Current.UI.ProgressState = e.isLoading ? ProgressState.Indeterminate : ProgressState.Hidden;
                Content = browser.GetWebBrowser();
            }
            else browser.GetWebBrowser().Load(url);
        }

        /// <summary>
        /// Runs a header button the page asked for: its web-app address, else its script.
        /// </summary>
        public void Run(WindowsApplicationUI.HeaderAction action)
        {
            if (!string.IsNullOrWhiteSpace(action.Url)) Navigate(Portable.App.Current.WebAppUrl(action.Url));
            else if (!string.IsNullOrWhiteSpace(action.JsCallback)) browser?.GetWebBrowser().ExecuteScriptAsync(action.JsCallback);
        }
    }
}
