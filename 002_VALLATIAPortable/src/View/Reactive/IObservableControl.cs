/*
 * Declares turning an observable into one yielding control-and-value tuples.
 */
using System;
namespace VALLATIA.Portable.View.Reactive
{
    public interface IObservableControl<TC>
    {
        IObservable<(TC control, T value)> ObserveOn<T>(IObservable<T> observable);
    }
}
