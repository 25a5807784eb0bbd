using VALLATIA.Portable.Model;

namespace VALLATIA.Cloning.View.Controls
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
}
