using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// A controller collection whose controllers can be edited and emptied in one call.
  /// </summary>
  public interface IEditableControllerCollection<in TM, TC> : IControllerCollection<TM, TC>, IEditable where TC : IEditableControllerForModel<TM>
  {
    /// <summary>
    /// Empties the collection.
    /// </summary>
    void Clear();
  }

  /// <summary>
  /// The same collection, for controllers bound to views of type TV.
  /// </summary>
  public interface IEditableControllerCollection<in TM, TV, TC> : IEditableControllerCollection<TM, TC> where TC : IEditableControllerForModel<TM, TV>
  {
  }
}
