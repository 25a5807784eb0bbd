/*
 * A control whose checked state is an observable bool.
 */
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.View.Controls
{
  public interface ICheckBox : IControl
  {
    IObservableProperty<bool> IsChecked { get; }
  }
}
