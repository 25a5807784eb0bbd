/*
 * Makes every subclass return Portable.App.Current as its Application.
 */
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Application.ServerUtils;

namespace VALLATIA.Droid.Pages
{
    public abstract class DroidAutoFragment<T> : AutoFragment<T>
    {
        public override IServerUtilsApplication Application => Portable.App.Current;
    }
}
