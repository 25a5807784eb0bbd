using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.View.Old
{
  /// <summary>
  /// The products page. TK is the controller type for Branolio tools and TNK for other
  /// manufacturers' tools.
  /// </summary>
  public interface IMyProductsPage<TK, TNK> : IPage
    where TK : IEditableControllerForModel<BranolioTool>
    where TNK : IEditableControllerForModel<NonBranolioTool>
  {
    /// <summary>
    /// Grid of the user's Branolio tools.
    /// </summary>
    IProductsGrid<BranolioTool, TK> BranolioGrid { get; }

    /// <summary>
    /// Grid of tools from other manufacturers.
    /// </summary>
    IProductsGrid<NonBranolioTool, TNK> NonBranolioGrid { get; }
  }
}
