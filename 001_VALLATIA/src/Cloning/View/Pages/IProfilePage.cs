/*
 * The profile page holds the user-data and products pages, raises one event per user action,
 * switches editing on or off and moves backward or forward asynchronously.
 */
using VALLATIA.Cloning.View.Controls;
using VALLATIA.Cloning.View.Old;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.View.Controls;
using System;
using System.Threading.Tasks;

namespace VALLATIA.Cloning.View.Pages
{
  /// <summary>
  /// TK and TNK fix the controller types that are passed on to MyProducts.
  /// </summary>
  public interface IProfilePage<TK, TNK> : IConfirmationPage
    where TK : IEditableControllerForModel<BranolioTool>
    where TNK : IEditableControllerForModel<NonBranolioTool>
  {
    IMyDataPage MyData { get; }

    IMyProductsPage<TK, TNK> MyProducts { get; }

    IControl LoadingIndicator { get; }

    void SetEditable(bool editable);

    event EventHandler Edit;

    event EventHandler Cancel;

    event EventHandler Save;

    event EventHandler Register;

    event EventHandler Next;

    Task GotoPreviousAsync();

    Task GotoNextAsync();
  }
}
