/*
 * Gives every Android page built on this base the running App instance as its application.
 */
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;

namespace VALLATIA.Droid.Pages
{
    public abstract class DroidCrossFragment<T> : CrossFragment<T>
    {
        public override IServerUtilsApplication Application => App.Current;
    }
}
