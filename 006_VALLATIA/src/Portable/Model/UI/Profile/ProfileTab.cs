namespace VALLATIA.Portable.Model.UI.Profile
{
  /// <summary>
  /// The tabs of the profile page.
  /// </summary>
  public enum ProfileTab
  {
    Data,
    Products
  }
}
