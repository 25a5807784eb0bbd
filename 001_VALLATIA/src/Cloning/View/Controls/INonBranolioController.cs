using VALLATIA.Portable.Model.Tool;

namespace VALLATIA.Portable.View.Controls
{
  /// <summary>
  /// Controller for a NonBranolioTool bound to views of type TV.
  /// </summary>
  public interface INonBranolioController<in TV> : IEditableControllerForModel<NonBranolioTool, TV>
  {
  }
}
