/*
 * Provides the single navigation map for cloning pages: fixed pages come from properties that
 * build a new page object on every read, MenuPages assembles the menu from those properties, and
 * GetPreviousPage picks each page's back target by its runtime type.
 */
namespace VALLATIA.Portable.Application
{
	using VALLATIA.Portable.Application.Interfaces;
	using VALLATIA.Portable.Model.Tool;

	public sealed class CloningPageHelper : INavigationHelper<CloningPage>
	{
		/// <summary>
		/// The private constructor keeps this the only instance.
		/// </summary>
		public static readonly INavigationHelper<CloningPage> Instance = new CloningPageHelper();

		private CloningPageHelper() { }

		public CloningPage Eeprom => new CloningPage.Eeprom();

		public CloningPage FirstPage => new CloningPage.EmailLogin();

		public System.Collections.Generic.IEnumerable<CloningPage> MenuPages => new[]
		{
			Main,
			new CloningPage.DeviceChoice(),
			new CloningPage.Diagnostics(),
			new CloningPage.MyProfile(null),
			new CloningPage.Settings(),
			Write,
			Eeprom,
			FirstPage
		};

		public CloningPage Write => new CloningPage.Write();

		public CloningPage Main => new CloningPage.Main();

		/// <summary>
		/// Null means the page has no back target.
		/// </summary>
		public CloningPage GetPreviousPage(CloningPage page)
		{
			switch (page)
			{
				case CloningPage.Login _:
				case CloningPage.EmailLogin _:
				case CloningPage.ActionChoice _:
					return null;
				case CloningPage.Registration _:
				case CloningPage.MissingData _:
					return FirstPage;
				case CloningPage.PrecodingMini mini:
					return mini.OnCancelPage;
				case CloningPage.PrecodingVin vin:
					return vin.OnCancelPage;
				case CloningPage.DeviceChoice _:
					// Back from Main goes to DeviceChoice, then to ActionChoice, which returns
					// null and ends the chain.
					return new CloningPage.ActionChoice();
				case CloningPage.Main _:
				case CloningPage.Write _:
				case CloningPage.Eeprom _:
					return new CloningPage.DeviceChoice();
				// Every unlisted page, such as Settings or Diagnostics, goes back to Main.
				default:
					return Main;
			}
		}

		public CloningPage MyProfile(BranolioTool tool) => new CloningPage.MyProfile(tool);
	}
}
