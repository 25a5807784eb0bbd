/*
 * Sixteen console colours, numbered 0 to 15 in declaration order.
 */
namespace VALLATIA.Portable {
	public enum ConsoleColor {
		Black,
		DarkBlue,
		DarkGreen,
		DarkCyan,
		DarkRed,
		DarkMagenta,
		DarkYellow,
		Gray,
		DarkGray,
		Blue,
		Green,
		Cyan,
		Red,
		Magenta,
		Yellow,
		White
	}
}
