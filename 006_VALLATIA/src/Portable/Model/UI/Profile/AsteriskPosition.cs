namespace VALLATIA.Portable.Model.UI.Profile
{
  /// <summary>
  /// Side of a label on which the asterisk is drawn.
  /// </summary>
  public enum AsteriskPosition
  {
    Left,
    Right
  }
}
