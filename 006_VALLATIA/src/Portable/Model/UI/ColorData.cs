namespace VALLATIA.Portable.Model.UI
{
  /// <summary>
  /// The colours of the side menu: plain, pressed (active) and selected labels.
  /// </summary>
  public struct ColorData
  {
    public Color ActiveBackground { get; set; }
    public Color ActiveText { get; set; }
    public Color Background { get; set; }
    public Color SelectedBackground { get; set; }
    public Color SelectedText { get; set; }
    public Color Text { get; set; }
  }
}
