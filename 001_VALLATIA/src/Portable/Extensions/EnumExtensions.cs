/*
 * Turns an enum value's name into display text by changing underscores to spaces and inserting
 * spaces at case and digit boundaries, so "HTTPServer" becomes "HTTP Server" and "Item2Name"
 * becomes "Item 2 Name".
 */
using System;
using System.Text;

namespace VALLATIA.Portable.Extensions
{
    public static class EnumExtensions
    {
        public static string ToStringEnum<T>(this T? value) where T : struct
        {
            // A null nullable gives null, not an empty string.
            if (!value.HasValue) return null;
			return value.Value.ToStringEnum();
        }

        public static string ToStringEnum<T>(this T value)
        {
            var sb = new StringBuilder();
            var init = value.ToString().Replace('_', ' ');

            // on_sep marks being inside a run of capitals; last_sep marks that the previous
            // character was a space or digit, so a digit after either gets no extra space.
            var on_sep = false;
			var last_sep = false;
            for (var i = 0; i < init.Length; i++)
            {
                var c = init[i];
                var digit = char.IsDigit(c);
                var next_up = i < init.Length - 1 && char.IsUpper(init[i + 1]);
                if (c == ' ' || digit)
                {
                    if (digit && !on_sep && !last_sep) sb.Append(' ');
					last_sep = true;
                    on_sep = false;
                    sb.Append(c);
                    if (digit && next_up) sb.Append(' ');
                }
                else
                {
                    last_sep = false;
                    if (char.IsUpper(c))
                    {
                        var next = i < init.Length - 1 && char.IsLower(init[i + 1]);
                        on_sep |= next_up;
                        on_sep &= !next;
                        // A capital that starts a lowercase word right after other capitals gets a
                        // space before it, splitting the run from the word.
                        if (!on_sep && i > 0 && char.IsUpper(init[i - 1])) sb.Append(' ');
                        sb.Append(c);
                    }
                    else
                    {
                        sb.Append(c);
                        if (next_up) sb.Append(' ');
                    }
                }
            }
            return sb.ToString();
        }
    }
}
