/*
 * Turns enum value names into readable spaced text and lists an enum's values. The nullable
 * overload returns null for a missing value and otherwise passes the value to the general
 * overload, which rewrites the ToString output one character at a time. GetValues works on its
 * own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VALLATIA.Portable.Extensions
{
    /// <summary>
    /// See http://stackoverflow.com/a/461346
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Converts any Enum value to a spaced string, returning null for nulls.
        /// </summary>
        /// <typeparam name="T">The type of the nullable enum.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string ToStringEnum<T>(this T? value)
            where T : struct
        {
            if (!value.HasValue)
            {
                return null;
            }
            // Only reached when a value is present, so GetValueOrDefault yields the stored value
            // and the general overload does the formatting.
            return value.GetValueOrDefault().ToStringEnum();
        }

        /// <summary>
        /// Converts any Enum value to a spaced string.
        /// </summary>
        /// <typeparam name="T">The type of the enum.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string ToStringEnum<T>(this T value)
        {
            StringBuilder r = new StringBuilder();
            // Underscores become spaces first, so "A_B" comes out as "A B", with the space handled
            // by the separator branch below.
            string name = value.ToString().Replace('_', ' ');
            // last_upper marks being inside a run of capitals such as an acronym. last_sep marks
            // that the previous character was a space or digit, which keeps digits together:
            // "Room12" gives "Room 12".
            bool last_upper = false;
            bool last_sep = false;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                bool digit = char.IsDigit(c);
                bool next_upper = i < name.Length - 1 && char.IsUpper(name[i + 1]);

                if (c == ' ' || digit)
                {
                    // A digit gets a leading space unless it follows a separator or a capital run,
                    // and a trailing space when a capital follows: "Item2B" gives "Item 2 B".
                    if (digit && !last_upper && !last_sep)
                        r.Append(' ');
                    last_sep = true;
                    last_upper = false;
                    r.Append(c);
                    if (digit && next_upper)
                        r.Append(' ');
                }
                else
                {
                    last_sep = false;
                    if (char.IsUpper(c))
                    {
                        bool next_lower = i < name.Length - 1 && char.IsLower(name[i + 1]);
                        // A capital stays in the acronym run while the next character is upper and
                        // leaves it when the next is lower. It is then split from a preceding
                        // capital: "HTMLParser" gives "HTML Parser".
                        last_upper |= next_upper;
                        last_upper &= !next_lower;
                        if (!last_upper && i > 0 && char.IsUpper(name[i - 1]))
                            r.Append(' ');
                        r.Append(c);
                    }
                    else
                    {
                        r.Append(c);
                        // The space at a lower-to-upper boundary is added here, and the capital
                        // branch skips it because the previous character is not upper:
                        // "HelloWorld" gives "Hello World".
                        if (next_upper)
                            r.Append(' ');
                    }
                }
            }
            return r.ToString();
        }

        public static IEnumerable<T> GetValues<T>()
        {
            // Enum.GetValues throws ArgumentException when T is not an enum type. The Cast to T
            // happens as the sequence is enumerated.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
