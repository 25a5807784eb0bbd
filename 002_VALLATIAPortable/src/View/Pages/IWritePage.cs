using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Portable.View.Pages
{
	/// <summary>
	/// The page that writes a key: its status shows what the user must do, the step of the write,
	/// then the outcome.
	/// </summary>
	public interface IWritePage : IPage
	{
		ILabel Status { get; }
	}
}
