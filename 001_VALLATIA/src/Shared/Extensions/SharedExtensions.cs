using System;
using System.Linq;

namespace VALLATIA.Portable.Shared.Extensions
{
	public static class SharedExtensions
	{
		/// <summary>
		/// The colour as the character below 16 that marks it inside a log string.
		/// </summary>
		public static char ToChar(this ConsoleColor color) => (char)(int)color;

		/// <summary>
		/// The characters of the string that pass the filter, as a string.
		/// </summary>
		public static string Where(this string input, Func<char, bool> filter) => new string(Enumerable.Where(input, filter).ToArray());
	}
}
