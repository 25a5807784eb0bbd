namespace VALLATIA.Portable.ADT
{
    /// <summary>
    /// A pair whose items can be changed in place (a buffer and how much of it was read).
    /// </summary>
    public sealed class MutableTuple<T1, T2>
    {
        public MutableTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; set; }

        public T2 Item2 { get; set; }
    }

    public static class MutableTuple
    {
        public static MutableTuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2) => new MutableTuple<T1, T2>(item1, item2);
    }
}
