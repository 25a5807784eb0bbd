using VALLATIA.Portable.View.Reactive;
using VALLATIA.Resources.ADT;
using System;
using System.Collections.Generic;

namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// Controllers for models of type TM. The order can be set through Comparer, and
  /// NotifyDataSetChanged refreshes the view after changes.
  /// </summary>
  public interface IControllerCollection<in TM, TC> : IControllerCollection, IEnumerable<TC> where TC : IControllerForModel<TM>
  {
    void Add(TC controller);

    void NotifyDataSetChanged();

    int Count { get; }
    /// <summary>
    /// Write-only; sets how controllers are ordered.
    /// </summary>
    System.Comparison<TC> Comparer { set; }

    /// <summary>
    /// Removes every controller in the given sequence.
    /// </summary>
    void RemoveAll(IEnumerable<TC> toRemove);
  }

  /// <summary>
  /// A controller tied to one model.
  /// </summary>
  public interface IControllerForModel<out TM>
  {
    TM Model { get; }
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

  /// <summary>
  /// Highlight state that can be read and written.
  /// </summary>
  public interface IHighlightable
  {
    bool Highlighted { get; set; }
  }
}
