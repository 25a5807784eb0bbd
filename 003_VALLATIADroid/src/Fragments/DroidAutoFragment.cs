/*
 * Base for auto fragments whose Application is always the shared App.Current.
 */
namespace VALLATIA.Droid.Fragments
{
	public abstract class DroidAutoFragment<T> : global::VALLATIA.DroidLibrary.Fragments.AutoFragment<T>
	{

		public override global::VALLATIA.Portable.Application.ServerUtils.IServerUtilsApplication Application => global::VALLATIA.Portable.App.Current;

	}
}
