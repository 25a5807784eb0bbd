using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.View.Pages
{
	/// <summary>
	/// The EEPROM page; it starts with the disclaimer of <see cref="Initial"/>.
	/// </summary>
	public interface IEepromPage : IPage
	{
		/// <summary>
		/// True while the page has a step to go back to; the header shows its back button.
		/// </summary>
		IObservableProperty<bool> CanGoBack { get; }

		IEepromInitial Initial { get; }
	}
}
