namespace VALLATIA.Cloning.Shared.Application
{
	using VALLATIA.Portable.Application;
	using VALLATIA.Portable.Model;

	public sealed class CloningPageHelper : INavigationHelper<CloningPage>
	{
		/// <summary>
		/// This is the only instance, because the constructor is private.
		/// </summary>
		public static readonly INavigationHelper<CloningPage> Instance = new CloningPageHelper();

		private CloningPageHelper() { }

		public CloningPage? Eeprom => CloningPage.Eeprom;

		public CloningPage FirstPage => CloningPage.EmailLogin;

		/// <summary>
		/// A new array is built on each read. The profile entry is created with a null tool.
		/// </summary>
		public System.Collections.Generic.IEnumerable<CloningPage> MenuPages => new[]
		{
			Main,
			CloningPage.DeviceChoice(),
			CloningPage.Diagnostics,
			CloningPage.MyProfile(null),
			CloningPage.Settings,
			CloningPage.Write,
			CloningPage.Eeprom,
			CloningPage.EmailLogin
		};

		public CloningPage? Write => CloningPage.Write;

		public CloningPage Main => CloningPage.Main();

		/// <summary>
		/// Lambdas are positional: their order must match the case order of CloningPage.Case. Null
		/// means the page has no back target.
		/// </summary>
		public CloningPage? GetPreviousPage(CloningPage page)
			=> page.Case<CloningPage?>(
				() => null,
				() => null,
				() => CloningPage.EmailLogin,
				() => Main,
				_ => Main,
				() => Main,
				() => CloningPage.EmailLogin,
				_ => CloningPage.DeviceChoice(),
				(arg1, arg2) => null,
				() => Main,
				() => Main);

		public CloningPage? MyProfile(BranolioTool tool) => CloningPage.MyProfile(tool);
	}
}
