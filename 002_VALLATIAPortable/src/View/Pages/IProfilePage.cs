using System;
using System.Threading.Tasks;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Old;

namespace VALLATIA.Portable.View.Pages
{
    /// <summary>
    /// Constrains the branolio and non-branolio tool controllers to editable controllers bound to
    /// their own tool model type.
    /// </summary>
    public interface IProfilePage<TK, TNK> : IConfirmationPage
        where TK : IEditableControllerForModel<BranolioTool>
        where TNK : IEditableControllerForModel<NonBranolioTool>
    {
        IMyDataPage MyData { get; }
        IMyProductsPage<TK, TNK> MyProducts { get; }
        IPage MyWallet { get; }
        IControl LoadingIndicator { get; }
        /// <summary>
        /// Toggles edit mode for the page; the page only raises events and never saves by itself.
        /// </summary>
        void SetEditable(bool editable);

        event EventHandler Edit;

        event EventHandler Cancel;

        event EventHandler Save;

        event EventHandler Register;

        event EventHandler Next;

        Task GotoPreviousAsync();

        Task GotoNextAsync();

        /// <summary>
        /// The tab id is passed through unchecked here, so its valid range is up to the
        /// implementation.
        /// </summary>
        Task GotoTabAsync(int tabId);
    }
}
