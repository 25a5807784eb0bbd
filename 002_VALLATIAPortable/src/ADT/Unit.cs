namespace VALLATIA.Portable.ADT
{
    /// <summary>
    /// The one value of a result that carries no data.
    /// </summary>
    public struct Unit
    {
        public static readonly Unit Instance = default(Unit);

        public static readonly Unit Default = default(Unit);

        public override string ToString() => "()";
    }
}
