/*
 * A clickable, colorable control that is also an IMouse, with observable text.
 */
using VALLATIA.Portable.Controller.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.View.Controls
{
  public interface IButton : IMouse, IClickable, IColorable, IControl
  {
    IObservableProperty<string> Text { get; }
  }
}
