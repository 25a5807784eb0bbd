namespace VALLATIA.Portable.Model.UI.Profile
{
  /// <summary>
  /// The part of the profile page a field is shown in.
  /// </summary>
  public enum ProfileSection
  {
    Account,
    Tools,
    Image,
    Main
  }
}
