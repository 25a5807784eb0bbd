/*
 * Extends the read-only property so its Value of type T can be set.
 */
namespace VALLATIA.Portable.View.Reactive
{
    public interface IProperty<T> : IReadOnlyProperty<T>
    {
        T Value { get; set; }
    }
}
