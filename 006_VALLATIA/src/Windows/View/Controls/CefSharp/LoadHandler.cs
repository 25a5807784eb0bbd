using CefSharp;
using CefSharp.Wpf;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Enum;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.User;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Windows.View.Controls.CefSharp.Utils;
using System.Net;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Application.Sidebar;
using CefSharp.ModelBinding;
using VALLATIA.Portable.Exceptions.User;

namespace VALLATIA.Windows.View.Controls.CefSharp
{
    public class LoadHandler : ILoadHandler
    {
        public void OnFrameLoadEnd(IWebBrowser chromiumWebBrowser, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            // On 401 the page is not patched; the user is sent back through authentication
            // instead.
            if (frameLoadEndArgs.HttpStatusCode == 401)
            {
                // http code 401 = Unauthorized request - manually refresh login page
                VALLATIA.Portable.App.Current.ReauthenticateAsync<CloningPage>();
                return;
            }

            // refresh logo image with local resource
            string myFooterLogo = Utils.Resources.ImageToBase64("VALLATIA.Windows.Resources.footer_logo.png");
            // Only images whose data-src is /logo.png get their source swapped for the inline PNG.
            string script = $"document.querySelectorAll(\"img[data-src='/logo.png']\").forEach(function(el) {{ el.src = \"data:image/png;base64, {myFooterLogo}\" }});";
            chromiumWebBrowser.ExecuteScriptAsync(script);
        }

        public void OnFrameLoadStart(IWebBrowser chromiumWebBrowser, FrameLoadStartEventArgs frameLoadStartArgs)
        {
        }

        public void OnLoadError(IWebBrowser chromiumWebBrowser, LoadErrorEventArgs loadErrorArgs)
        {
        }

        public void OnLoadingStateChange(IWebBrowser chromiumWebBrowser, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
        }
    }
}
