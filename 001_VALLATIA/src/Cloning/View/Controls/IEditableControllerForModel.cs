using VALLATIA.Portable.View.Controls;
using System;

namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// A model controller that can be edited and that reports deletion and changes.
  /// </summary>
  public interface IEditableControllerForModel<out TM> : IControllerForModel<TM>, IEditable
  {
    /// <summary>
    /// Raised when the user asks to delete this item.
    /// </summary>
    event EventHandler Delete;

    /// <summary>
    /// Raised when the item's data changes.
    /// </summary>
    event EventHandler Updated;
  }

  /// <summary>
  /// The same controller, bound to views of type TV.
  /// </summary>
  public interface IEditableControllerForModel<out TM, in TV> : IEditableControllerForModel<TM>, IControllerForModel<TM, TV>
  {
  }
}
