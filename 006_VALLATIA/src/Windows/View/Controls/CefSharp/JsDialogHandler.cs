using CefSharp;
using VALLATIA.Portable.Model.UI;
using System;


namespace VALLATIA.Windows.View.Controls.CefSharp
{
    public class JsDialogHandler : IJsDialogHandler
    {
        public bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload, IJsDialogCallback callback)
        {
            // return false for default dialog
            return false;
        }

        public void OnDialogClosed(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool OnJSDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage)
        {
            switch (dialogType)
            {
                case CefJsDialogType.Alert:
                    // The alert is shown without awaiting and is confirmed to the page at once, so
                    // the script resumes before the user closes the message.
                    VALLATIA.Portable.App.Current.UI.MessageAsync(messageText);
                    callback.Continue(true);                    
                    return true;
                case CefJsDialogType.Confirm:
                    // Returning true hands the confirm off to the app's own yes/no prompt, and the
                    // callback is completed only after the user answers.
                    JsAskAsync(messageText, callback);
                    return true;
                // Prompts and other dialog types fall through to the browser's default handling.
                default:
                    // return false for default dialog
                    return false;
            }
        }

        /// <summary>
        /// The async void means any exception from AskAsync is not reported back to OnJSDialog.
        /// </summary>
        private async void JsAskAsync(string message, IJsDialogCallback callback)
        {
            var result = await VALLATIA.Portable.App.Current.UI.AskAsync(message, Question.YesNo);
            callback.Continue(result);
        }

        public void OnResetDialogState(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }
    }
}
