using System;

namespace VALLATIA.Portable.View.Reactive
{
    /// <summary>
    /// A value that can be read and observed; subscribers get the current value first.
    /// </summary>
    public interface IObservableReadOnlyProperty<out T> : IObservable<T>, IReadOnlyProperty<T>
    {
    }

    public interface IObservableProperty<T> : IObservableReadOnlyProperty<T>, IProperty<T>
    {
    }
}
