namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// An <see cref="ITextBox"/> that displays a hint for input when not focused.
  /// </summary>
  public interface IHintedTextBox : ITextBox
  {
    /// <summary>
    /// Indicates if no valid input was provided by user, so that hint is displayed.
    /// </summary>
    bool IsDefault { get; }

    /// <summary>
    /// Focuses text box.
    /// </summary>
    void FocusText();
  }
}
