/*
 * Progress display states; None is 0 and so the default value.
 */
namespace VALLATIA.Portable.View.Controller {
	public enum ProgressState {
		None,
		Indeterminate,
		Paused,
		Hidden
	}
}
