/*
 * The grid's base controls: a has/has-not tools toggle pair, an add button and two labels.
 */
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Portable.View.Controls
{
  public interface IProductsGrid
  {
    IToggleButton HasTools { get; }

    IToggleButton HasntTools { get; }

    IButton AddButton { get; }

    IControl GridLabel1 { get; }

    IControl GridLabel2 { get; }
  }
}
