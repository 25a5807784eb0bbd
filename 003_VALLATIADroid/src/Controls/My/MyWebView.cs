/*
 * Wraps an Android WebView as an IBrowser and sets up its settings, a progress bar and three
 * nested helpers in the constructor. MyWebChromeClient drives the progress bar and turns
 * JavaScript alerts, confirms and console output into app dialogs and log entries. MyWebViewClient
 * decides which URLs stay in the view, replaces failed loads with a local error page, injects the
 * logo into server pages and resets the fragment's toolbar buttons at each page start.
 * MyWebAppInterface is exposed to page scripts as the object named Android. Scripts use it to read
 * device and app data, to start app navigation and to update those buttons through the public
 * Fragment field.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Duplication.States;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VALLATIA.Droid.Controls.My
{
    public sealed class MyWebView : MyView<global::Android.Webkit.WebView>, IBrowser
    {
        /// <summary>
        /// Sets the progress bar's look and placement, and in the constructor also the cache mode:
        /// Ellaza_Linear disables caching, while Default_Circle keeps the default mode.
        /// </summary>
        public enum ProgressBarStyle
        {
            Default_Circle,
            Ellaza_Linear
        }

        /// <summary>
        /// Bridge object registered under the name Android. Each Export name is the method name
        /// that page scripts call, for example Android.showToast('hi').
        /// </summary>
        private class MyWebAppInterface : Java.Lang.Object
        {
            /// <summary>
            /// Both fields stay null when the peer is created through the handle constructor below.
            /// </summary>
            private readonly global::Android.Content.Context context;
            private readonly MyWebView webView;

            public MyWebAppInterface(Context context, MyWebView webView)
            {
                this.context = context;
                this.webView = webView;
            }

            /// <summary>
            /// Constructor the Xamarin runtime uses to wrap an existing Java peer. It leaves
            /// context and webView unset.
            /// </summary>
            public MyWebAppInterface(IntPtr handle, JniHandleOwnership tranfer) : base(handle, tranfer)
            {
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("getBatteryState")]
            public float GetBatteryState()
            {
                // Registering a null receiver for the sticky battery-changed broadcast returns its
                // last Intent without subscribing to later updates.
                global::Android.Content.IntentFilter filter = new global::Android.Content.IntentFilter("android.intent.action.BATTERY_CHANGED");
                global::Android.Content.Intent batteryStatus = context.RegisterReceiver(null, filter);
                int level = batteryStatus.GetIntExtra("level", -1);
                int scale = batteryStatus.GetIntExtra("scale", -1);

                // Converts a level on a 0..scale range to a percentage. For example, level 45 with
                // scale 50 gives 4500 / 50.0 = 90.
                return (level * 100) / (float)scale;
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("redirectUrl")]
            public void RedirectUrl(Java.Lang.String url)
            {
                // The ACTION_VIEW intent hands the URI to whichever app handles it, outside this
                // WebView.
                var intent = new global::Android.Content.Intent("android.intent.action.VIEW");
                intent.SetData(global::Android.Net.Uri.Parse(url.ToString()));
                context.StartActivity(intent);
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("showToast")]
            public void ShowToast(Java.Lang.String toast)
            {
                global::Android.Widget.Toast.MakeText(context, toast, global::Android.Widget.ToastLength.Short).Show();
            }

            private bool autoRemoteFromOptions(Java.Lang.String options)
            {
                // Treats options as a comma-separated list and checks whether any trimmed entry
                // equals auto_remote exactly. 'fast, auto_remote' gives true, 'auto_remote2' gives
                // false, and null options give false through the ?? fallback.
                return (options?.ToString()?.Split(',')?.Any(o => "auto_remote" == o.Trim())) ?? false;
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("navigateToVALLATIAPrecodingVIN")]
            public void NavigateToVALLATIAPrecodingVIN(Java.Lang.String vin, Java.Lang.String options = null)
            {
                // Starts precoding from the given VIN with an OBD sub page. NavigateToAsync is not
                // awaited, so this bridge call returns while navigation may still be running.
                App.Current.Navigation.NavigateToAsync(
                        new CloningPage.PrecodingMini(
                            new WriteInfo.FromVIN(vin.ToString()),
                            new CloningPage.OBD(null),
                            autoRemoteFromOptions(options)));
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("navigateToVALLATIAPrecodingChoice")]
            public void NavigateToVALLATIAPrecodingChoice(Java.Lang.String options = null)
            {
                App.Current.Navigation.NavigateToAsync(
                        new CloningPage.PrecodingChoice(
                            autoRemoteFromOptions(options)));
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("navigateToVALLATIAPrecodingFromOriginal")]
            public void NavigateToVALLATIAPrecodingFromOriginal(Java.Lang.String options = null)
            {
                // Starts precoding with no write data, using the precoding tree as the sub page.
                App.Current.Navigation.NavigateToAsync(
                        new CloningPage.PrecodingMini(
                            null,
                            new CloningPage.PrecodingTree(),
                            autoRemoteFromOptions(options)));
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("navigateToVALLATIAPrecodingWrite")]
            public void NavigateToVALLATIAPrecodingWrite(Java.Lang.String message, Java.Lang.String transponders, Java.Lang.String options = null)
            {
                // A null transponders argument yields an empty list. Otherwise 'A1, B2' becomes
                // ['A1', 'B2'] after splitting on commas and trimming each entry.
                var transpondersArr = transponders == null ? new List<string>() : transponders.Split(",").Select(i => i.Trim()).ToList();
                var data = WriteInfo.Precoding.FromStrings(message.ToString(), transpondersArr);

                // Reads the current page only when CurrentPage is an
                // ObservableProperty<CloningPage>. Any other type gives null here, which keeps the
                // PrecodingTree default below.
                var currentPage = (App.Current.Navigation.CurrentPage as Portable.View.Reactive.ObservableProperty<CloningPage>)?.Value;
                CloningPage subPage = new CloningPage.PrecodingTree();
                // A write requested from a PrecodingMavik page keeps PrecodingMavik as the new
                // page's sub page. Every other case uses the tree.
                if (currentPage is CloningPage.PrecodingMavik)
                {
                    subPage = new CloningPage.PrecodingMavik();
                }
                
                App.Current.Navigation.NavigateToAsync(
                        new CloningPage.PrecodingMini(
                            data,
                            subPage,
                            autoRemoteFromOptions(options)));
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("navigateToVALLATIAPrecodingChooseVIN")]
            public void NavigateToVALLATIAPrecodingChooseVIN()
            {
                App.Current.Navigation.NavigateToAsync(
                        new CloningPage.PrecodingVin(
                            new CloningPage.PrecodingTree()));
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("getVALLATIAData")]
            public string GetVALLATIAData()
            {
                // Hands the page the app's server message, serialized as a JSON string.
                return App.Current.ToServerUtils().CreateJSONMessage().ToJSONString(true);
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("setTitle")]
            public void SetTitle(Java.Lang.String title)
            {
                // Blank or whitespace-only titles are ignored, so the current app title stays in
                // place.
                if (!string.IsNullOrWhiteSpace(title.ToString()))
                {
                    App.Current.UI.EditAppTitle(title.ToString());
                }
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("toggleMenu")]
            public void ToggleMenu(Java.Lang.String menuStatus)
            {
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("toggleButtonCart")]
            public void ToggleButtonCart(Java.Lang.String show, Java.Lang.String url, Java.Lang.String jsCallback, Java.Lang.String badge)
            {
                // While Fragment is unset, the null-conditional chain turns this call into a
                // no-op. Of the toolbar buttons, only the cart button also takes a badge value.
                webView?.Fragment?.CartButton.UpdateButtonJavaLang(show, url, jsCallback, badge);
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("toggleButtonEdit")]
            public void ToggleButtonEdit(Java.Lang.String show, Java.Lang.String url, Java.Lang.String jsCallback)
            {
                // Same pattern as the cart button, but without a badge.
                webView?.Fragment?.EditButton.UpdateButtonJavaLang(show, url, jsCallback);
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("toggleButtonSave")]
            public void ToggleButtonSave(Java.Lang.String show, Java.Lang.String url, Java.Lang.String jsCallback)
            {
                webView?.Fragment?.SaveButton.UpdateButtonJavaLang(show, url, jsCallback);
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("toggleButtonCancel")]
            public void ToggleButtonCancel(Java.Lang.String show, Java.Lang.String url, Java.Lang.String jsCallback)
            {
                webView?.Fragment?.CancelButton.UpdateButtonJavaLang(show, url, jsCallback);
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("toggleButtonHelp")]
            public void ToggleButtonHelp(Java.Lang.String show, Java.Lang.String url, Java.Lang.String jsCallback)
            {
                webView?.Fragment?.HelpButton.UpdateButtonJavaLang(show, url, jsCallback);
            }

            [global::Android.Webkit.JavascriptInterface]
            [Java.Interop.Export("translateConnectionErrorMessage")]
            public string TranslateConnectionErrorMessage()
            {
                // Gives page scripts the same localized connection error text the app itself
                // shows.
                return Loc.Cannot_communicate_with_the_server;
            }
        }

        /// <summary>
        /// Maps page load progress and JavaScript dialogs onto the app UI.
        /// </summary>
        private class MyWebChromeClient : WebChromeClient
        {
            /// <summary>
            /// Held as a Func because the client is built before MyWebView assigns its progressBar
            /// field. Reading through the delegate picks up the bar once it exists, or null when no
            /// bar was added.
            /// </summary>
            private readonly Func<ProgressBar> progressBar;

            private ProgressBar ProgressBar => progressBar.Invoke();

            public MyWebChromeClient(Func<ProgressBar> progressBar)
            {
                this.progressBar = progressBar ?? throw new ArgumentNullException("progressBar");
            }

            public override bool OnConsoleMessage(ConsoleMessage consoleMessage)
            {
                // Returning true marks the console message as handled once it has been logged with
                // its line and source.
                Logger.D($"{consoleMessage.Message()} -- From line {consoleMessage.LineNumber()} of {Source(consoleMessage)}");
                return true;
            }

            public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
            {
                callback.Invoke(origin, true, false);
            }

            public override void OnPermissionRequest(PermissionRequest request)
            {
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    request.Grant(request.GetResources());
                }
            }

            public override void OnProgressChanged(global::Android.Webkit.WebView view, int newProgress)
            {
                // The bar may be null when the WebView's parent is not a RelativeLayout. Progress
                // 42 shows the bar at 42, and progress 100 hides it.
                if (ProgressBar != null)
                {
                    ProgressBar.Progress = newProgress;
                    ProgressBar.Visibility = (newProgress < 100) ? ViewStates.Visible : ViewStates.Gone;
                }

                base.OnProgressChanged(view, newProgress);
            }

            public override bool OnJsAlert(global::Android.Webkit.WebView view, string url, string message, JsResult result)
            {
                // MessageAsync is not awaited and the result is confirmed at once, so the page's
                // alert() returns without waiting for the user to dismiss the message.
                App.Current.UI.MessageAsync(message);
                result.Confirm();
                return true;
            }

            /// <summary>
            /// Declared async void so the synchronous OnJsConfirm can start it. The page's
            /// confirm() stays blocked until Confirm or Cancel is called here, after the user
            /// answers.
            /// </summary>
            private async void JsAskAsync(string message, JsResult result)
            {
                if (await App.Current.UI.AskAsync(message))
                {
                    result.Confirm();
                }
                else
                {
                    result.Cancel();
                }
            }

            public override bool OnJsConfirm(WebView view, string url, string message, JsResult result)
            {
                // Returning true tells the WebView that the app completes the result itself, so
                // the built-in dialog is not shown.
                JsAskAsync(message, result);
                return true;
            }

            private static string Source(ConsoleMessage consoleMessage)
            {
                return consoleMessage.SourceId();
            }
        }

        /// <summary>
        /// Filters navigation, replaces failed loads with a local error page and adjusts server
        /// pages after they finish loading.
        /// </summary>
        private class MyWebViewClient : WebViewClient
        {
            private MyWebView myWebView;
            /// <summary>
            /// Limits the SSL error log upload to the first error this client sees. The flag is
            /// cleared only after the upload has been awaited.
            /// </summary>
            private bool CertificateErrorNotSentYet = true;

            public MyWebViewClient(MyWebView myWebView)
            {
                this.myWebView = myWebView;
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                Logger.G("WebView OnPageStarted - loadingUrl: " + url);
                // Resets every fragment button with the false flag and a null URL and callback at
                // each page start. Buttons set by the previous page through the toggleButton
                // bridge calls therefore do not carry over.
                DisableIcons(false);
                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
            {
                // Only pages under the main server URI get the logo injection.
                if (url.StartsWith(ServerSettings.Uri))
                {
                    // Dimension resources are in pixels, so dividing by density gives a dp height.
                    // For example, 96 px at density 2.0 gives 48.
                    var jfLogoHeight = App.Current.UI.Activity.Resources.GetDimension(Resource.Dimension.LogoCompanyDimens) / App.Current.UI.Activity.Resources.DisplayMetrics.Density;
                    // Points each img whose data-src is /logo.png at an inline base64 PNG of the
                    // bundled logo. The doubled braces are literal braces for string.Format.
                    var JSScript = string.Format("document.querySelectorAll(\"img[data-src='/logo.png']\").forEach(function(el) {{ el.src = \"data:image/png;base64, {0}\"; el.height = \"{1}\" }});", LogoToBase64(), jfLogoHeight);
                    view.EvaluateJavascript(JSScript, null);
                }

                base.OnPageFinished(view, url);
            }

            [Obsolete("deprecated")]
            public override void OnReceivedError(global::Android.Webkit.WebView view, ClientError errorCode, string description, string failingUrl)
            {
                Logger.E($"WebView OnReceivedError - ({errorCode}) {description} - failingUrl: {failingUrl}");
                // Loads the error page with the server URI as base URL and 5000 as its retry time,
                // showing the client error code.
                view.LoadDataWithBaseURL(ServerSettings.Uri, GetErrorPageHtml(failingUrl, 5000, Loc.Cannot_communicate_with_the_server, errorCode.ToString()), "text/html", "UTF-8", null);
            }

            public override void OnReceivedHttpError(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request, WebResourceResponse errorResponse)
            {
                switch (errorResponse?.StatusCode)
                {
                    // A 401 hides the view and hands over to reauthentication, which destroys this
                    // view, so no error page is loaded here.
                    case 401:
                        Logger.E($"WebView OnReceivedHttpError - ({errorResponse.StatusCode.ToString()}) {errorResponse.ReasonPhrase} - failingUrl: {request.Url}");
                        view.Visibility = ViewStates.Invisible;
                        RefreshTokenOrReauthenticate(view);
                        return;
                    case 404:
                        // 404s from the two listed API hosts are ignored. Any other 404 reloads
                        // the view's current page URL, not the URL of the failing request.
                        if (request.Url.ToString().StartsWith("https://api.portal.example/") || request.Url.ToString().StartsWith("https://api-101.portal.example/")) { }
                        else
                        {
                            Logger.E($"WebView OnReceivedHttpError - ({errorResponse.StatusCode.ToString()}) {errorResponse.ReasonPhrase} - failingUrl: {request.Url}");
                            view.LoadUrl(view.Url);
                        }
                        return;
                    // Any 5xx status shows the simple error page, with a code such as ERR_HTTP_503
                    // for status 503.
                    case int i when i >= 500 && i <= 599: //Server Internal Error: 500 to 599 http errors
                        Logger.E($"WebView OnReceivedHttpError - ({i}) {errorResponse.ReasonPhrase} - failingUrl: {request.Url}");
                        view.LoadDataWithBaseURL(ServerSettings.Uri, GetErrorPageHtml(request.Url.ToString(), 5000, Loc.Cannot_communicate_with_the_server_simple, $"ERR_HTTP_{i}"), "text/html", "UTF-8", null);
                        return;
                    default:
                        // Other statuses are only logged and then passed on to the base handler.
                        Logger.E($"WebView OnReceivedHttpError - ({errorResponse.StatusCode.ToString()}) - failingUrl: {request.Url}");
                        break;
                }
                base.OnReceivedHttpError(view, request, errorResponse);
                return;
            }

            /// <summary>
            /// The steps run in order: the view is destroyed first, then the token flow runs, and
            /// navigation to the first page happens only after the awaited flow completes.
            /// </summary>
            private async void RefreshTokenOrReauthenticate(WebView view)
            {
                view.Destroy();
                await Logger.E(Portable.Log.ErrorCode.Unexpected, "Reauthenticate!");
                var flow = App.Current.ToServerUtils().FetchAndStoreTokenFlow();
                flow = flow.Select(x =>
                {
                    return x;
                });
                await flow;
                await App.Current.Navigation.NavigateToAsync(App.Current.Navigation.Helper.FirstPage);
            }

            public override async void OnReceivedSslError(global::Android.Webkit.WebView view, SslErrorHandler handler, global::Android.Net.Http.SslError error)
            {
                Logger.E($"WebView onReceivedSslError - ({error.PrimaryError.ToString()}) {error.ToString()} - failingUrl: {error.Url}");
                if (CertificateErrorNotSentYet)
                {
                    var extraData = new JObject
                    {
                        ["primaryError"] = error.PrimaryError.ToString(),
                        ["string"] = error.ToString(),
                    };
                    // The log entry carries the primary error name and the full SslError text as
                    // extra data.
                    await Logger.SendLogAsync(App.Current.ToServerUtils(), "app_logs.webview", extraData, () => null);
                    CertificateErrorNotSentYet = false;
                }
                // The page is replaced by the error page whether or not the log was sent. A
                // primary error that renders as Expired gives ERR_SSL_EXPIRED.
                view.LoadDataWithBaseURL(ServerSettings.Uri, GetErrorPageHtml(error.Url, 5000, Loc.Cannot_communicate_with_the_server_simple, "ERR_SSL_" + error.PrimaryError.ToString().ToUpper()), "text/html", "UTF-8", null);
            }

            [Obsolete("deprecated")]
            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
            {
                // URLs under ServerSettings.Uri or EllazaUri, or matching WebViewAcceptUriRE, are
                // left to the base handler and load in this view.
                if (url.StartsWith(ServerSettings.Uri) || url.StartsWith(ServerSettings.EllazaUri) || ServerSettings.WebViewAcceptUriRE.IsMatch(url))
                {
                    return base.ShouldOverrideUrlLoading(view, url);
                }
                else
                {
                    //Load URL in external browser
                    Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                    // Every other URL goes to an external app through ACTION_VIEW. Returning true
                    // stops the WebView from loading it.
                    App.Current.UI.Activity.StartActivity(i);
                    return true;
                }
            }

            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request)
            {
                // This request-based overload delegates to the string overload, so both callbacks
                // apply the same URL rules.
                return ShouldOverrideUrlLoading(view, request.Url.ToString());
            }

            private string LogoToBase64()
            {
                // Reads the raw bytes of the Logo_JF drawable so OnPageFinished can embed them as
                // a data URI.
                var bytes = App.Current.UI.Activity.Resources.OpenRawResource(Resource.Drawable.Logo_JF).ReadAllBytes();
                return Convert.ToBase64String(bytes);
            }

            private string FontToBase64()
            {
                var bytes = App.Current.UI.Activity.Assets.Open(ServerSettings.mCustomFontTrueType).ReadAllBytes();
                return Convert.ToBase64String(bytes);
            }

            /// <summary>
            /// Fills the www/error.html asset template by plain placeholder replacement. A missing
            /// color resource keeps the opaque white default, and any failure while reading the
            /// asset returns string.Empty.
            /// </summary>
            private string GetErrorPageHtml(string requestUrl, int retryTime, string errorMessage, string errorCode = null)
            {
                string html = string.Empty;
                Android.Graphics.Color backgroundColor = Android.Graphics.Color.Argb(255, 255, 255, 255);
                try { backgroundColor = App.Current.UI.Activity.Resources.GetColor(Resource.Color.WebViewBackgroundColor); } catch { }
                try
                {
                    using (Stream stream = App.Current.UI.Activity.Assets.Open("www/error.html"))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        html = reader.ReadToEnd()
                                     .Replace("###URL###", requestUrl)
                                     .Replace("###RETRYTIME###", retryTime.ToString())
                                     .Replace("###ERRORMESSAGE###", errorMessage)
                                     .Replace("###ERRORCODE###", errorCode ?? string.Empty)
                                     .Replace("###BACKGROUNDCOLOR###", $"rgba({backgroundColor.R},{backgroundColor.G},{backgroundColor.B},{backgroundColor.A})")
                                     .Replace("###FONTFAMILY###", "sans-serif");
                    }
                }
                catch { }
                return html;
            }

            private void DisableIcons(bool disable)
            {
                myWebView?.Fragment?.CartButton.UpdateButton(disable, null, null, null);
                myWebView?.Fragment?.EditButton.UpdateButton(disable, null, null, false);
                myWebView?.Fragment?.SaveButton.UpdateButton(disable, null, null, false);
                myWebView?.Fragment?.CancelButton.UpdateButton(disable, null, null, false);
                myWebView?.Fragment?.HelpButton.UpdateButton(disable, null, null, false);
            }
        }

        /// <summary>
        /// Stays null when the WebView's parent is not a RelativeLayout, because the constructor
        /// returns before creating the bar.
        /// </summary>
        private readonly global::Android.Widget.ProgressBar progressBar;
        /// <summary>
        /// Public field that the bridge and the client read with null checks. While it is unset,
        /// their button updates are skipped.
        /// </summary>
        public global::VALLATIA.Droid.Pages.MyWebViewFragment Fragment;

        public MyWebView(global::Android.Webkit.WebView control, ProgressBarStyle progressBarStyle = ProgressBarStyle.Ellaza_Linear)
            : base(control)
        {
            // The lambda reads the progressBar field later, because that field is assigned only at
            // the end of this constructor.
            control.SetWebChromeClient(new MyWebChromeClient(() => progressBar));
            control.SetWebViewClient(new MyWebViewClient(this));

            control.Settings.BuiltInZoomControls = false;
            control.Settings.SetSupportZoom(false);
            // The cache mode follows the bar style: Ellaza_Linear loads with NoCache, and
            // Default_Circle uses the default cache.
            control.Settings.CacheMode = progressBarStyle == ProgressBarStyle.Ellaza_Linear ? CacheModes.NoCache : CacheModes.Default;
            control.Settings.JavaScriptEnabled = true;
            // Debugging of page contents is turned on only in debug builds.
            if (Portable.VersionInfo.IsDebug)
            {
                global::Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
            }
            control.Settings.SetGeolocationEnabled(true);
            control.Settings.AllowFileAccessFromFileURLs = true;
            control.Settings.AllowUniversalAccessFromFileURLs = true;
            control.Settings.MediaPlaybackRequiresUserGesture = false;
            control.Settings.DatabaseEnabled = true;
            control.Settings.DomStorageEnabled = true;

            // Page scripts reach the bridge as the global object Android.
            control.AddJavascriptInterface(new MyWebAppInterface(base.Control.Context, this), "Android");

            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 21)
            {
                control.Settings.MixedContentMode = MixedContentHandling.AlwaysAllow;
            }

            control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            // The progress bar is added only when the WebView sits inside a RelativeLayout.
            // Otherwise construction ends here without one.
            var parent = Control.Parent as global::Android.Widget.RelativeLayout;
            if (parent == null)
            {
                return;
            }
            // -1 and -2 are the MatchParent width and WrapContent height constants.
            var param = new global::Android.Widget.RelativeLayout.LayoutParams(-1, -2);
            int res;
            switch (progressBarStyle)
            {
                // A large spinner centred on the view.
                case ProgressBarStyle.Default_Circle:
                    res = global::Android.Resource.Attribute.ProgressBarStyleLarge;
                    param.AddRule(LayoutRules.CenterInParent, Control.Id);
                    break;
                // A horizontal bar along the WebView's bottom edge, with a 5 pixel bottom margin.
                case ProgressBarStyle.Ellaza_Linear:
                    res = global::Android.Resource.Attribute.ProgressBarStyleHorizontal;
                    param.AddRule(LayoutRules.AlignBottom, Control.Id);
                    param.BottomMargin = 5;
                    break;
                default:
                    throw new ArgumentException(nameof(ProgressBarStyle));
            }
            // The bar starts hidden, and OnProgressChanged shows it while a page loads.
            progressBar = new global::Android.Widget.ProgressBar(Control.Context, null, res)
            { Visibility = global::Android.Views.ViewStates.Gone };

            parent.AddView(progressBar, param);
        }

        public void Navigate(string url)
        {
            Control.LoadUrl(url);
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback = null)
        {
            Control.EvaluateJavascript(script, resultCallback);
        }

        public void Destroy()
        {
            Control.Destroy();
        }

        /// <summary>
        /// Unlike the constructor, this factory defaults to Default_Circle. Views created here
        /// therefore use the default cache mode unless a style is passed.
        /// </summary>
        public static MyWebView FromId(global::Android.Views.View view, int id, ProgressBarStyle progressBarStyle = ProgressBarStyle.Default_Circle)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            return new MyWebView(view.FindViewById<global::Android.Webkit.WebView>(id), progressBarStyle);
        }

        public void ClearCache()
        {
        }
    }
}
