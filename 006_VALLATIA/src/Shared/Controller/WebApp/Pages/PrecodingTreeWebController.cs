/*
 * Opens the precoding tree web page: the constructor hands the application and page to the shared
 * base, then points the given browser at the web app's tree URL.
 */
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Application;
using VALLATIA.Portable.Model.Data;
using VALLATIA.Portable.View.Controls;

using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Shared.Controller.WebApp.Pages
{
	public sealed class PrecodingTreeWebController : SharedAbstractController<IPage, CloningPage>
	{
		public PrecodingTreeWebController(ICloningApplication application, IPage page, IBrowser webView) : base(application, page)
		{
			// Navigation runs in the constructor, after the base is set up, and the browser is
			// neither stored nor passed to the base.
			string requestUrl = application.WebAppUrl("precoding/tree", -1, true);
			webView.Navigate(requestUrl);
		}
	}
}
