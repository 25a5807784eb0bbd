/*
 * Exposes a readable Value; out T lets derived-type properties stand in for base-type ones.
 */
namespace VALLATIA.Portable.View.Reactive
{
    public interface IReadOnlyProperty<out T>
    {
        T Value { get; }
    }
}
