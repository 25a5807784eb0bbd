/*
 * Offers an extension method that wraps any value in a one-element ImmutableList.
 */
namespace VALLATIA.Portable.ADT.ImmutableList
{
    public static class ImmutableList
    {
        public static ImmutableList<T> Singleton<T>(this T head) => ImmutableList<T>.Singleton(head);
    }
}
