/*
 * Formats strings and bytes for console logs. Several renderers put a ConsoleColor.ToChar marker,
 * picked by ASCII range in Color, before each character or byte, and CleanColors drops codes 16
 * through 31. LogWordWrap breaks text at a width, counting only printable characters and starting
 * continuation lines with a header. Hex conversion runs both ways, and ToReadableString names the
 * STX, ETX and DLE bytes of a frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using VALLATIA.Portable.Shared.Extensions;

namespace VALLATIA.Portable.Extensions
{
    public static class StringExtensions
    {
        static StringExtensions()
        {
            // Both fields are ready before any member runs; DefaultHeader fills
            // LogExtensions.LogFormatString around "=>" and starts each wrapped line.
            RedNullString = $"{ConsoleColor.Red.ToChar()}<null>";
            DefaultHeader = string.Format(LogExtensions.LogFormatString, string.Empty, "=>", string.Empty, string.Empty, string.Empty);
        }

        public static string CleanColors(this string input)
        {
            // Keeps characters below 16 and from space upward, so only codes 16 through 31 are
            // removed.
            return input.Where(c => c < 16 || c >= ' ');
        }

        public static string Cut(this string str, int? maxLength = null)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            // A null limit means no cut; a longer string keeps its first maxLength characters plus
            // "...", e.g. "abcdef" with 3 gives "abc...".
            if (maxLength != null && str.Length > maxLength)
            {
                return $"{str.Substring(0, maxLength.Value)}...";
            }

            return str;
        }

        private static readonly string DefaultHeader;
        private static readonly string RedNullString;

        /// <see cref="https://stackoverflow.com/questions/2801368/fastest-way-to-convert-hex-string-to-byte-and-vice-versa"/>
        public static byte[] FromHexString(this string input)
        {
            if(input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            var result = new List<byte>();
            byte? prevMaxValue = null;

            // Characters that are not hex digits are skipped, so separators are tolerated: "0A-ff"
            // gives 0x0A, 0xFF.
            foreach (var c in input)
            {
                /* decode a single char */
                byte value;
                if ('0' <= c && c <= '9')
                    value = (byte)(c - '0');
                else if ('A' <= c && c <= 'F')
                    value = (byte)(c - 'A' + 10);
                else if ('a' <= c && c <= 'f')
                    value = (byte)(c - 'a' + 10);
                else
                    continue;
                /* optionally combine into the previous character */
                if (prevMaxValue.HasValue)
                {
                    // High digit times 16 plus low digit, e.g. 'F' then '1' gives 15 * 16 + 1 =
                    // 241.
                    result.Add((byte)(prevMaxValue.Value * 16 + value));
                    prevMaxValue = null;
                }
                else
                    prevMaxValue = value;
            }

            // A leftover high digit means the digit count was odd.
            if (prevMaxValue != null)
                throw new FormatException("Odd number of hex digits");

            return result.ToArray();
        }

        public static string LogWordWrap(this string input, int width = 80)
        {
            if(input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            return LogWordWrap(input, width, DefaultHeader);
        }

        /**
         * Takes a string as input and renders it back to a string including chromatic codes
         * to punctuate the meaning of the words transmitted.
         */
        public static string ToChromaticString(this object input)
        {
            // Null input or a null ToString gives the red "<null>" text; otherwise each character
            // gets its colour marker.
            string value = input?.ToString()?.ToChromaticString() ?? RedNullString;

            return value;
        }

        public static string ToHexCouple(this byte i) => i.ToString("X2", CultureInfo.InvariantCulture);

        public static string ToHexString(this IEnumerable<byte> input, bool chromatic = true)
        {
            // Null gives the red "<null>" text rather than throwing, unlike ToHexStringSpaceless.
            if (input == null)
            {
                return RedNullString;
            }

            var handle = new StringBuilder();
            // isEven flips after each byte, so a space precedes every second byte except the
            // first: bytes 1, 2, 3 give "0102 03".
            var isEven = true;
            var first = true;

            foreach (var t in input)
            {
                if (isEven)
                {
                    if (!first)
                    {
                        handle.Append(' ');
                    }
                    else
                    {
                        first = false;
                    }
                }

                if (chromatic)
                {
                    handle.Append(Color((char)t).ToChar());
                }

                handle.Append(t.ToHexCouple());

                isEven = !isEven;
            }

            return handle.ToString();
        }

        public static string ToHexStringNoColors(this IEnumerable<byte> input) => input.ToHexString(false);

        public static string ToHexStringSpaceless(this IEnumerable<byte> input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            var handle = new StringBuilder();
            foreach (var t in input)
            {
                handle.Append(t.ToHexCouple());
            }

            return handle.ToString();
        }

        public static string ToReadableString(this string input)
        {
            // Each char is narrowed to its low byte, so characters above 255 lose their high bits
            // before rendering.
            return input.ToCharArray().Select(c => (byte)c).ToReadableString();
        }

        public static string ToReadableString(this IEnumerable<byte> input)
        {
            // Null gives the red "<null>" text instead of throwing.
            return input?.ToArray().ToReadableString() ?? RedNullString;
        }

        public static string ToString(this IEnumerable<byte> input, int startIndex, int? length = null)
        {
            // Bytes map to chars of the same code; a startIndex past the end gives an empty
            // string.
            var source = input.Select(t => (char)t).Skip(startIndex);
            if (length != null)
            {
                source = source.Take(length.Value);
            }

            var output = new string(source.ToArray());
            return output;
        }

        public static string Transform(this string input, Func<IEnumerable<char>, IEnumerable<char>> transformation)
        {
            string transformed = new string(transformation(input.ToCharArray()).ToArray());
            return transformed;
        }

        public static string Where(this string input, Func<char, bool> filter)
        {
            return input.Transform(i => i.Where(filter));
        }

        private static ConsoleColor Color(char curr)
        {
            // Buckets by ASCII range: control codes red, space to '/' dark yellow, digits dark
            // blue, ':' to '@' green, letters blue, '[' to '`' yellow, '{' to '~' dark magenta,
            // 127 and above dark gray.
            ConsoleColor color;

            if (curr < ' ')
            {
                color = ConsoleColor.Red;
            }
            else if (curr < '0')
            {
                color = ConsoleColor.DarkYellow;
            }
            else if (curr < ':')
            {
                color = ConsoleColor.DarkBlue;
            }
            else if (curr < 'A')
            {
                color = ConsoleColor.Green;
            }
            else if (curr < '[')
            {
                color = ConsoleColor.Blue;
            }
            else if (curr < 'a')
            {
                color = ConsoleColor.Yellow;
            }
            else if (curr < '{')
            {
                color = ConsoleColor.Blue;
            }
            else if (curr < 127)
            {
                color = ConsoleColor.DarkMagenta;
            }
            else
            {
                color = ConsoleColor.DarkGray;
            }

            return color;
        }

        private static bool IsPrintable(this byte ch)
        {
            return IsPrintable((char)ch);
        }

        private static bool IsPrintable(this char ch)
        {
            // Printable means space through '~' plus the box-drawing vertical line U+2502; tab, CR
            // and LF are not printable.
            return (ch >= ' ' && ch <= '~') || ch == '\u2502';
        }

        private static string LogWordWrap(this string input, int width, string header)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }

            // Text shorter than the width with no line feed is returned as is, without a header.
            if (input.Length < width && !input.Contains("\n"))
            {
                return input;
            }

            // Normalises CRLF, splits into lines and words, and joins them with "\n" tokens via
            // EnumerableExtensions.Cons; Skip(1) drops the leading token. Runs of spaces become
            // empty words.
            var words = input.Replace("\r\n", "\n").Split('\n').SelectMany(line => EnumerableExtensions.Cons("\n", line.Split(' '))).Skip(1).ToArray();
            var handle = new StringBuilder();
            // Columns start at the header length, so the first line has the same room as
            // continuation lines that do carry the header.
            int currLength = header.Length;
            foreach (var next in words)
            {
                if (currLength != header.Length)
                {
                    // A word ending exactly at the width moves down, as its separating space would
                    // overflow. With width 80 and header length 10: at column 70 a 10-character
                    // word wraps and ends at 20, while a 9-character word gets a space and ends at
                    // 80.
                    if (currLength == width || currLength + next.PrintableLength() == width)
                    {
                        handle.Append(Environment.NewLine);
                        handle.Append(header);
                        currLength = header.Length;
                    }
                    else if (currLength + next.PrintableLength() < width)
                    {
                        handle.Append(' ');
                        currLength += 1;
                    }
                }
                else if (next.Length == 0)
                {
                    // At line start an empty word still emits a space, so runs of spaces survive.
                    handle.Append(' ');
                    currLength += 1;
                }

                // Handles the overflow left above; a word wider than a line is still written
                // unbroken at line start.
                if (currLength + next.PrintableLength() > width && currLength != header.Length)
                {
                    handle.Append(Environment.NewLine);
                    handle.Append(header);
                    currLength = header.Length;
                }

                // A "\n" token writes nothing visible, then a newline and the header, so the
                // input's own line breaks are kept.
                if (next.Length > 0 && next.Last() == '\n')
                {
                    handle.Append(next.Substring(0, next.Length - 1));
                    handle.Append(Environment.NewLine);
                    handle.Append(header);
                    currLength = header.Length;
                }
                else
                {
                    handle.Append(next);
                    currLength += next.PrintableLength();
                }
            }

            return handle.ToString();
        }

        private static int PrintableLength(this string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            int length = input.ToCharArray().Count(IsPrintable);
            return length;
        }

        private static string ToChromaticString(this string input)
        {
            // Null gives the red "<null>" text; otherwise each character is preceded by its colour
            // marker.
            if (input == null)
            {
                return RedNullString;
            }

            var handle = new StringBuilder();
            foreach (var curr in input)
            {
                handle.Append(Color(curr).ToChar());
                handle.Append(curr);
            }

            return handle.ToString();
        }

        private static string ToReadableString(this byte[] input)
        {
            var pendingString = false;
            // A leading 2 marks the bytes as STX-framed and a trailing 3 as ETX-closed; both flags
            // steer rendering below.
            var stx = input.Length > 0 && input[0] == 2;
            var etx = input.Length > 0 && input[input.Length - 1] == 3;
            var handle = new StringBuilder();
            for (var i = 0; i < input.Length; i++)
            {
                if (pendingString)
                {
                    // A printable run is closed with a space before the next unprintable byte or
                    // the second-to-last byte.
                    if (!input[i].IsPrintable() || i == input.Length - 2)
                    {
                        handle.Append(' ');
                        pendingString = false;
                    }
                }

                // Example: bytes 2, 'A', 'B', 5, 3 render, markers aside, as "<STX> AB 05 <ETX>";
                // 'A' and 'B' are green as they fall in the first three bytes of an STX frame, and
                // 5 is dark red hex as the byte before ETX.
                if (i == 0 && input[i] == 2)
                {
                    handle.Append(ConsoleColor.Blue.ToChar());
                    handle.Append("<STX> ");
                }
                else if (i == input.Length - 1 && input[i] == 3)
                {
                    handle.Append(ConsoleColor.Blue.ToChar());
                    handle.Append(" <ETX>");
                }
                else if (input[i] == 16)
                {
                    handle.Append(ConsoleColor.DarkBlue.ToChar());
                    handle.Append("<DLE> ");
                }
                else if (i == input.Length - 2 && etx)
                {
                    // The byte just before a closing 3 is always dark red hex, even if printable,
                    // unless it is 16.
                    handle.Append(ConsoleColor.DarkRed.ToChar());
                    handle.Append(input[i].ToHexCouple());
                }
                else if (input[i].IsPrintable())
                {
                    pendingString = true;
                    handle.Append((i < 3 && stx ? ConsoleColor.Green : ConsoleColor.Yellow).ToChar());
                    switch ((char)input[i])
                    {
                        case '\r':
                            handle.Append('\r');
                            break;
                        case '\n':
                            handle.Append('\n');
                            break;
                        case '"':
                            handle.Append('"');
                            break;
                        default:
                            handle.Append((char)input[i]);
                            break;
                    }
                }
                else
                {
                    // Other bytes show as two-digit gray hex, followed by a space unless the byte
                    // is last.
                    handle.Append(ConsoleColor.DarkGray.ToChar());
                    handle.Append(input[i].ToHexCouple());
                    if (i != input.Length - 1)
                    {
                        handle.Append(' ');
                    }
                }
            }

            return handle.ToString();
        }
    }
}
