using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Old
{
    /// <summary>
    /// The profile of a signed-in user whose data is incomplete: it opens in edit mode, and once
    /// saved the user goes on to the device choice.
    /// </summary>
    public sealed class MissingDataController<TK, TNK> : ProfileController<IProfilePage<TK, TNK>, TK, TNK>
        where TK : IBranolioController, IEditable, IEditableControllerForModel<BranolioTool>
        where TNK : IEditableControllerForModel<NonBranolioTool>, IEditable
    {
        public MissingDataController(ICloningApplication application, IProfilePage<TK, TNK> page) : base(application, page, ProfilePageKind.Basic)
        {
        }

        /// <summary>
        /// Always true: the page is left only once the data is saved.
        /// </summary>
        public override bool HasPendingChanges => true;

        protected override async Task AfterSaveAsync(bool success)
        {
            if (success)
                await Application.Navigation.NavigateToAsync(new CloningPage.DeviceChoice());
        }

        protected override Task PageAndChildrenLoadedAsync()
        {
            return WithProgressAsync(async () =>
            {
                await ReloadUserAsync();
                await SetEditableAsync(true);
            });
        }
    }
}
