namespace VALLATIA.Portable.ADT.Fallible
{
    public sealed class Success<T> : CancellableFallible<T>
    {
        public Success(T value) => Value = value;

        public T Value { get; }

        public static explicit operator T(Success<T> success) => success.Value;

        public override string ToString() => $"Success({Value})";
    }
}
