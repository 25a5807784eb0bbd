// Stand-in for CefSharp.Wpf (CefSharp is not served): a WPF element that records the address it loads and raises its load events; no rendering.
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase { }

    /// <summary>
    /// The browser is initialised once it is placed in a window (<see cref="FrameworkElement.Loaded"/>).
    /// No page is fetched or run: each load raises start, end (status 200) and the loading state.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public ChromiumWebBrowser()
        {
            Loaded += (sender, e) =>
            {
                if (IsBrowserInitialized)
                    return;
                IsBrowserInitialized = true;
                IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public IJsDialogHandler JsDialogHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public ILoadHandler LoadHandler { get; set; }

        public bool IsBrowserInitialized { get; private set; }

        /// <summary>
        /// The address last asked for.
        /// </summary>
        public string Address { get; private set; }

        public event EventHandler IsBrowserInitializedChanged;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>
        /// No script engine: the object is not bound.
        /// </summary>
        public void RegisterJsObject(string name, object objectToBind)
        {
        }

        public void Load(string url)
        {
            Address = url;
            var loading = new LoadingStateChangedEventArgs(true);
            LoadHandler?.OnLoadingStateChange(this, loading);
            LoadingStateChanged?.Invoke(this, loading);
            var start = new FrameLoadStartEventArgs(url);
            LoadHandler?.OnFrameLoadStart(this, start);
            FrameLoadStart?.Invoke(this, start);
            var end = new FrameLoadEndEventArgs(url, 200);
            LoadHandler?.OnFrameLoadEnd(this, end);
            FrameLoadEnd?.Invoke(this, end);
            var loaded = new LoadingStateChangedEventArgs(false);
            LoadHandler?.OnLoadingStateChange(this, loaded);
            LoadingStateChanged?.Invoke(this, loaded);
        }

        /// <summary>
        /// Loads the HTML as a data URL, as CefSharp does.
        /// </summary>
        public void LoadHtml(string html)
        {
            Load("data:text/html;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(html)));
        }

        /// <summary>
        /// No script engine: the script is not run.
        /// </summary>
        public void ExecuteScriptAsync(string script)
        {
        }
    }
}
