/*
 * Parses text into a nullable enum value, giving null for null or unparsable text instead of
 * throwing.
 */
using System;

namespace VALLATIA.Portable.Extensions
{
    public static class ParseExtensions
    {
        public static T? MaybeParseEnum<T>(this string input, bool trim = true)
          where T : struct
        {
            if (input != null)
            {
                input = TrimEnum(input, trim);

                if (Enum.TryParse(input, out T result))
                {
                    return result;
                }
            }

            return null;
        }

        private static string TrimEnum(string input, bool trim)
        {
            if (!trim)
            {
                return input;
            }

            input = input.Trim();

            // With trim on, dashes, slashes and inner spaces become underscores, so " Dark-Blue "
            // is tried as "Dark_Blue".
            input = input.Replace('-', '_');
            input = input.Replace('/', '_');
            input = input.Replace(' ', '_');

            return input;
        }
    }
}
