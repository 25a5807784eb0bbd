using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Cloning.View.Controls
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
}
