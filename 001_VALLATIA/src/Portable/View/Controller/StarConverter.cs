/*
 * Formats a value as a label, building a format string from flag bits parsed out of the parameter.
 * A null or non-numeric parameter gives no flags.
 */
using System;

// ReSharper disable once CheckNamespace
namespace VALLATIA.Portable.View.Controller
{
    public static class StarConverter
    {
        [Flags]
        private enum StarFlags
        {
            Nothing = 0,

            Star = 1 << 0,

            Newline = 1 << 1,

            StarBefore = 1 << 2
        }

        /// <summary>
        /// Example with value "First name": parameter "1" gives "First name*:", and "3" gives the
        /// same with the space turned into a newline. Parameter "4" gives "* First name" and "5"
        /// gives "* First name*". A null value prints as "&lt;null&gt;:".
        /// </summary>
        public static string StarConvert(object value, object parameter)
        {
            if (parameter == null)
            {
                parameter = "";
            }

            if (value == null)
            {
                value = "<null>";
            }

            string sParameter = parameter.ToString();
            StarFlags flags = StarFlags.Nothing;
            int flagsAsInt;
            if (int.TryParse(sParameter, out flagsAsInt))
            {
                flags = (StarFlags) flagsAsInt;
            }

            string format = "{0}";
            if (flags.HasFlag(StarFlags.Star))
            {
                format += "*";
            }

            if (flags.HasFlag(StarFlags.StarBefore))
            {
                format = "* " + format;
            }
            else
            {
                format += ":";
            }

            if (flags.HasFlag(StarFlags.Newline))
            {
                value = value.ToString().Replace(' ', '\n');
            }

            return string.Format(format, value);
        }
    }
}
