using System;
using JetBrains.Annotations;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.Controller.Pages
{
	/// <summary>
	/// The EEPROM page: search and upload open the web app's EEPROM pages, once the disclaimer is
	/// accepted; the acceptance is kept.
	/// </summary>
	public sealed class EepromController : AbstractController<IEepromPage, CloningPage>
	{
		public EepromController([NotNull] ICloningApplication application, [NotNull] IEepromPage page) : base(application, page)
		{
			var initial = page.Initial;
			initial.AcceptCheckBox.IsChecked.Value = application.Persistence.RetrieveDisclaimer();
			initial.AcceptCheckBox.IsChecked.Link(accepted =>
			{
				application.Persistence.StoreDisclaimer(accepted);
				initial.SearchButton.Enabled.Value = initial.UploadButton.Enabled.Value = accepted;
			});
			initial.SearchButton.Click += (sender, e) => application.UI.OpenUrl(application.WebAppUrl("eeprom/search"));
			initial.UploadButton.Click += (sender, e) => application.UI.OpenUrl(application.WebAppUrl("eeprom/upload"));
		}
	}
}
