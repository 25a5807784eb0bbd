namespace VALLATIA.Portable.Model.UI
{
  /// <summary>
  /// How an action of the profile page appears and what it does.
  /// </summary>
  public enum ActionType
  {
    Cancel,
    Edit,
    Next,
    Save
  }
}
