/*
 * Adapts a getter and setter delegate pair to IProperty, invoking them on every read and write
 * with no caching. Null delegates are rejected at construction.
 */
using System;

namespace VALLATIA.Portable.View.Reactive
{
    public class Property<T> : IProperty<T>
    {
        private readonly Func<T> get;
        private readonly Action<T> set;

        public Property(Func<T> get, Action<T> set)
        {
            this.get = get ?? throw new ArgumentNullException(nameof(get));
            this.set = set ?? throw new ArgumentNullException(nameof(set));
        }

        public T Value
        {
            get { return get.Invoke(); }
            set { set.Invoke(value); }
        }
    }

    public static class Property
    {
        /// <summary>
        /// Lets the compiler infer T from the delegates.
        /// </summary>
        public static IProperty<T> Create<T>(Func<T> get, Action<T> set)
        {
            return new Property<T>(get, set);
        }
    }
}
