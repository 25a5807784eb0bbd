namespace VALLATIA.Portable.Model.UI
{
  /// <summary>
  /// Where an action of the profile page appears.
  /// </summary>
  public enum ActionPosition
  {
    Top,
    Bottom
  }
}
