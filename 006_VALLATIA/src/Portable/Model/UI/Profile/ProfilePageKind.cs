namespace VALLATIA.Portable.Model.UI.Profile
{
  /// <summary>
  /// Whether a profile page shows the signed-in user's data or a new registration.
  /// </summary>
  public enum ProfilePageKind
  {
    Basic,
    Registration
  }
}
