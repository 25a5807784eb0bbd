/*
 * Wraps a CultureInfo as a selectable language that can be created implicitly from a CultureInfo
 * or a culture name. Two languages count as equal when their native names match, and ToString
 * shows the native name with its first letter capitalized.
 */
using System;
using System.Globalization;

namespace VALLATIA.Windows
{
    public sealed class Language
    {
        /// <summary>
        /// new CultureInfo throws CultureNotFoundException for an unknown name, so an implicit
        /// conversion from a bad string throws.
        /// </summary>
        Language(string name) : this(new CultureInfo(name)) { }
        Language(CultureInfo culture) => Culture = culture;

        public CultureInfo Culture { get; }

        public string Name => Culture.Name;
        public string NativeName => Culture.NativeName;

        public static implicit operator Language(CultureInfo culture) => new Language(culture);
        public static implicit operator Language(string culture) => new Language(culture);

        public override bool Equals(object obj) => obj is Language l && NativeName == l.NativeName;
        public override int GetHashCode() => Culture.GetHashCode();

        public override string ToString()
        {
            var s = NativeName;
            // For example "español" becomes "Español"; an empty name is returned unchanged.
            if (s.Length > 0 && Char.IsLower(s[0])) s = Char.ToUpper(s[0]) + s.Substring(1);
            return s;
        }
    }
}
