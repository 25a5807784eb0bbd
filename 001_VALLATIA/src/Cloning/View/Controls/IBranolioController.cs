using VALLATIA.Portable.Model.Tool;

namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// Controller for a BranolioTool that can mark its model and serial fields.
  /// </summary>
  public interface IBranolioController : IEditableControllerForModel<BranolioTool>
  {
    /// <summary>
    /// Marks the model field.
    /// </summary>
    void RedModel();

    /// <summary>
    /// Marks the serial field.
    /// </summary>
    void RedSerial();
  }

  /// <summary>
  /// The same controller bound to views of type TV.
  /// </summary>
  public interface IBranolioController<in TV> : IBranolioController, IEditableControllerForModel<BranolioTool, TV>
  {
  }
}
