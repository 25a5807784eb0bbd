using System.Threading.Tasks;

namespace VALLATIA.Portable.View.Pages
{
	/// <summary>
	/// A page that handles the back button itself; the task tells whether it did.
	/// </summary>
	public interface IHandleBack
	{
		Task<bool> Back();
	}
}
