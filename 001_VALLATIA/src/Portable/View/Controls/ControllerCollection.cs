using VALLATIA.Portable.View.Reactive;
using VALLATIA.Portable.ADT;
using System;
using System.Collections.Generic;

namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// A collection of controllers whose view can be refreshed after changes.
  /// </summary>
  public interface IControllerCollection
  {
    void NotifyDataSetChanged();
  }

  public interface IControllerForModel<out TM, in TV> : IControllerForModel<TM>
  {
    /// <summary>
    /// Binds the controller to a view; the flow reports whether binding worked.
    /// </summary>
    AsyncFlow<Unit> BindAsync(TV view);
  }

  /// <summary>
  /// Whether a control can be edited, as an observable value.
  /// </summary>
  public interface IEditable
  {
    IObservableProperty<bool> Editable { get; }
  }

  public interface IEnabled
  {
    IObservableProperty<bool> Enabled { get; }
  }
}
