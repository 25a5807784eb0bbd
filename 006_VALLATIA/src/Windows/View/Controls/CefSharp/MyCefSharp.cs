using CefSharp;
using CefSharp.SchemeHandler;
using CefSharp.Wpf;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Properties;
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VALLATIA.Windows.View.Controls.CefSharp.Utils;
using RequestHandler = VALLATIA.Windows.View.Controls.CefSharp.RequestHandler;

namespace VALLATIA.Windows.View.Controls.CefSharp
{
    public class MyCefSharp
    {
        private ChromiumWebBrowser WebBrowser;

        private string FooterLogo;

        public event OnLoadingHandler LoadingEvent;
        public void OnLoadingEvent(LoadingEventArgs e)
        {
            LoadingEvent?.Invoke(this, e);
        }

        public string CurrentUrl = string.Empty;

        public MyCefSharp(string url, string jsObjectNameInjected = "PC")
        {
            CurrentUrl = url;

            // Cef can be initialized only once per process, so later instances reuse the first
            // instance's settings, including the locale.
            if (!Cef.IsInitialized)
            {
                var locale = ApplicationServerUtils.CurrentLanguageName;
                if (ApplicationServerUtils.CurrentLanguageName.Length == 2)
                {
                    // A two-letter language replaces the first two characters of the UI culture
                    // name, for example en-AU with language de becomes de-AU.
                    locale = Regex.Replace(CultureInfo.CurrentUICulture.TextInfo.CultureName, "^(..)", ApplicationServerUtils.CurrentLanguageName);
                };
                var cachePath = Path.Combine(Path.GetTempPath(), Invariant.BranolioCloningTool, "Chromium");

                var settings = new global::CefSharp.Wpf.CefSettings
                {
                    CachePath = cachePath,                    
                    LogFile = Path.Combine(cachePath, "chromium.log"),
                    LogSeverity = LogSeverity.Info,
                    Locale = locale
                };
                // GPU acceleration is turned off through a command-line switch for every browser
                // in the process.
                settings.CefCommandLineArgs.Add("disable-gpu", "1");
                Cef.Initialize(settings);
            }

            // This has to be set before RegisterJsObject so that the legacy binding of the
            // injected object works.
            CefSharpSettings.LegacyJavascriptBindingEnabled = true;

            WebBrowser = new ChromiumWebBrowser();
            RenderOptions.SetBitmapScalingMode(WebBrowser, BitmapScalingMode.NearestNeighbor);

            WebBrowser.RegisterJsObject(jsObjectNameInjected, new MyCefSharpInterface());

            // onBeforeUnload
            var jsDialogHandler = new JsDialogHandler();
            WebBrowser.JsDialogHandler = jsDialogHandler;

            // disable right mouse click
            var menuHandler = new MenuHandler();
            WebBrowser.MenuHandler = menuHandler;

            var requestHandler = new RequestHandler(CurrentUrl);
            WebBrowser.RequestHandler = requestHandler;

            var lifeSpanHandler = new MyLifeSpanHandler();
            WebBrowser.LifeSpanHandler = lifeSpanHandler;

            //load
            WebBrowser.FrameLoadStart += Browser_FrameLoadStart;
            WebBrowser.FrameLoadEnd += Browser_FrameLoadEnd;
            WebBrowser.LoadingStateChanged += Browser_LoadingStateChanged;
            WebBrowser.ConsoleMessage += Browser_ConsoleMessage;
            WebBrowser.LoadError += Browser_LoadError;

            // Loading waits until the browser has initialized, because loading any earlier has no
            // effect.
            WebBrowser.IsBrowserInitializedChanged += (sender, args) =>
            {
                if (WebBrowser.IsBrowserInitialized)
                {
                    WebBrowser.Load(CurrentUrl);
                }
            };
        }

        public ChromiumWebBrowser GetWebBrowser()
        {
            return WebBrowser;
        }

        void Browser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            Logger.G($"CefSharp Browser_FrameLoadStart - loadingUrl: {e.Url}");
            VALLATIA.Portable.App.Current.UI.DisableIcons(true);
        }

        void Browser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            Logger.D($"{e.Message} -- From line {e.Line} of {e.Source}");
        }

        void Browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // Only 2xx responses update CurrentUrl and get the logo and click script, so error
            // pages leave the last good URL in place.
            if (e.HttpStatusCode >= 200 && e.HttpStatusCode <= 299)
            {
                CurrentUrl = e.Url;

                double myFooterLogoWidth = 0;

                if (System.Windows.Application.Current.Resources.Contains("MyFooterLogoWidth"))
                {
                    myFooterLogoWidth = Convert.ToDouble(System.Windows.Application.Current.Resources["MyFooterLogoWidth"]);
                }

                // The resized logo is encoded once, and only when a positive width resource
                // exists; after that the cached string is reused.
                if (string.IsNullOrWhiteSpace(FooterLogo) && myFooterLogoWidth > 0)
                {
                    FooterLogo = Utils.Resources.ImageToBase64(new Uri("pack://application:,,,/Resources/footer_logo.png"), myFooterLogoWidth);
                }

                if (!string.IsNullOrWhiteSpace(FooterLogo))
                {
                    string script = $"document.querySelectorAll(\"img[data-src='/logo.png']\").forEach(function(el) {{ el.src = \"data:image/png;base64, {FooterLogo}\" }});";

                    (sender as ChromiumWebBrowser).ExecuteScriptAsync(script);
                }

                // toggle sidebar on body.onclick event
                (sender as ChromiumWebBrowser).ExecuteScriptAsync("document.body.addEventListener('click', function () { nativeAppCall('toggleMenu', false) });");
            }
        }

        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            // Aborted loads, such as those cancelled by a file dialog, are ignored and never
            // replace the page.
            if (e.ErrorCode == CefErrorCode.Aborted)
            {
                // on continue/FindFile event -  CefErrorCode: {CANCELED (-3)}
                return;
            }

            Logger.E($"CefSharp Browser_LoadError - ({e.ErrorCode}) {e.ErrorText} - failingUrl: {e.FailedUrl}");

            // The 5000 ms delay and the failed URL are passed to the error page, which is shown
            // only when non-empty HTML comes back.
            int delay = 5000;
            string buttonLabel = Loc.Cannot_communicate_with_the_server;
            string errorDetails = e.ErrorCode.ToString();
            string pageHtml = WebPages.GetErrorPageHtml(e.FailedUrl, delay, buttonLabel, errorDetails);

            if (!string.IsNullOrWhiteSpace(pageHtml))
            {
                (sender as ChromiumWebBrowser).LoadHtml(pageHtml);
            }
        }

        void Browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Every loading state change is forwarded as a LoadingEvent with the same IsLoading
            // flag.
            OnLoadingEvent(new LoadingEventArgs(e.IsLoading));
        }

        void Browser_DownloadHandler(object sender, object e)
        {

        }
    }

    public class MyLifeSpanHandler : ILifeSpanHandler
    {
        /// <summary>
        /// Returning true cancels the popup, and its URL opens in the main frame instead.
        /// </summary>
        public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            //suppress the popup and redirect main frame in the same view
            browser.MainFrame.LoadUrl(targetUrl);

            newBrowser = null;

            return true;      //cancel the popup window
        }

        public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            // Returning true means the close is handled here rather than by the default close
            // behaviour.
            return true;
        }

        public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            //free any references to IWebBrowser or IBrowser
        }
    }
}
