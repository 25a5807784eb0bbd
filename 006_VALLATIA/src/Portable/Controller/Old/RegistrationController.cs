/*
 * Drives the registration variant of the profile page. Loading ticks the "has no tools" boxes in
 * both product grids and then switches the page into edit mode behind a progress indicator. A
 * successful save logs a warning that the user is not yet confirmed and then moves to the email
 * login page; a failed save does neither.
 */
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Reactive;
// ReSharper disable InconsistentNaming

namespace VALLATIA.Portable.Controller.Old
{
    public sealed class RegistrationController<TK, TNK> : ProfileController<IProfilePage<TK, TNK>, TK, TNK> where TK : IBranolioController, IEditable, IEditableControllerForModel<BranolioTool>
                                                                                                               where TNK : IEditableControllerForModel<NonBranolioTool>, IEditable
    {
        private readonly ICloningApplication application;

        public RegistrationController(ICloningApplication application, IProfilePage<TK, TNK> page) : base(application, page, ProfilePageKind.Registration)
        {
            this.application = application;
        }

        /// <summary>
        /// Always true, so the page treats the form as changed even before the user edits it.
        /// </summary>
        public override bool HasPendingChanges => true;

        protected override async Task AfterSaveAsync(bool success)
        {
            if (!success) return;
            // The warning is awaited before navigation, so it is logged before the login page
            // opens.
            await Logger.W(ErrorCode.NotEnoughPrivileges, Loc.AUTH_USER_NOT_CONFIRMED); // WARNING
            await application.Navigation.NavigateToAsync(new CloningPage.EmailLogin());
        }

        protected override Task PageAndChildrenLoadedAsync()
        {
            Page.MyProducts.BranolioGrid.HasntTools.IsChecked.Value = true;
            Page.MyProducts.NonBranolioGrid.HasntTools.IsChecked.Value = true;
            // The check boxes are set first, so edit mode starts with both grids marked as having
            // no tools.
            return WithProgressAsync(() => SetEditableAsync(true));
        }
    }
}
