/*
 * Combines IVisible and IEnabled; the right margin can be set but not read.
 */
namespace VALLATIA.Portable.View.Controls
{
  public interface IControl : IVisible, IEnabled
  {
    int MarginRight { set; }
  }
}
