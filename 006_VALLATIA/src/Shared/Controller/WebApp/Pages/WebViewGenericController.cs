using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Shared.Controller.WebApp.Pages
{
    /// <summary>
    /// WebViewGenericController.
    /// </summary>
    public sealed class WebViewGenericController : SharedAbstractController<IPage, CloningPage>
    {
        /// <summary>
        /// Initialize an instance of <see cref="WebViewGenericController"/> class.
        /// </summary>
        /// <param name="application">The <see cref="ICloningApplication"/> instance.</param>
        /// <param name="page">The <see cref="IPage"/> instance.</param>
        /// <param name="webView">The <see cref="IBrowser"/> instance.</param>
        /// <param name="path">The relative path for WEBAPP.</param>
        public WebViewGenericController(ICloningApplication application, IPage page, IBrowser webView, string path) : base(application, page)
        {
            // Navigation happens once, at construction, so the page shows the web app address
            // built from the relative path given here; changing the path later has no effect on
            // this controller.
            webView.Navigate(application.WebAppUrl(path));
        }
    }
}
