using System;

namespace VALLATIA.Portable
{
  /// <summary>
  /// Declared in VALLATIA.Portable, so inside that namespace this type takes precedence over
  /// System.ConsoleColor even with a using for System.
  /// </summary>
  public enum ConsoleColor
  {
    /// <summary>
    /// The numbers 0 to 15 match the members of System.ConsoleColor with the same names.
    /// </summary>
    Black = 0,
    DarkBlue = 1,
    DarkGreen = 2,
    DarkCyan = 3,
    DarkRed = 4,
    DarkMagenta = 5,
    DarkYellow = 6,
    Gray = 7,
    DarkGray = 8,
    Blue = 9,
    Green = 10,
    Cyan = 11,
    Red = 12,
    Magenta = 13,
    Yellow = 14,
    White = 15,
  }
}
