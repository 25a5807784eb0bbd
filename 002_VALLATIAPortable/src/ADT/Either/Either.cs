namespace VALLATIA.Portable.ADT.Either
{
    /// <summary>
    /// One of two values: a <see cref="Left"/> or a <see cref="Right"/>. Made by conversion
    /// from either side's type and taken apart with type patterns.
    /// </summary>
    public abstract class Either<TL, TR>
    {
        private Either() { }

        public static implicit operator Either<TL, TR>(TL value) => new Left(value);

        public static implicit operator Either<TL, TR>(TR value) => new Right(value);

        public sealed class Left : Either<TL, TR>
        {
            public Left(TL value) => Value = value;

            public TL Value { get; }
        }

        public sealed class Right : Either<TL, TR>
        {
            public Right(TR value) => Value = value;

            public TR Value { get; }
        }
    }
}
