/*
 * Exposes a controller's model; TM is covariant because it is only returned.
 */
namespace VALLATIA.Portable.View.Controls
{
	public interface IControllerForModel<out TM>
	{
		TM Model { get; }
	}
}
