// Project: VALLATIA.PC
// Assembly: VALLATIA.PC
// Filename: Getters.cs

namespace VALLATIA.Portable.Model
{
  /// <summary>
  /// Reads a value of type TP from an input of type T. The variance annotations let a getter for a
  /// base input type be used where a more derived one is expected.
  /// </summary>
  public delegate TP Getter<in T, out TP>(T input);

  /// <summary>
  /// Takes an input and a value and returns a T, so a setter can hand back a new instance instead
  /// of changing the input.
  /// </summary>
  public delegate T Setter<T, in TP>(T input, TP value);
}
