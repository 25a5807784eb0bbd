/*
 * Colors are set as four bytes, alpha first, then red, green and blue.
 */
namespace VALLATIA.Portable.View.Controls
{
  public interface IColorable
  {
    void SetForegroundColor(byte a, byte r, byte g, byte b);

    void SetBackgroundColor(byte a, byte r, byte g, byte b);
  }
}
