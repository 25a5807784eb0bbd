/*
 * Controls the basic profile page, which opens read-only, reloads the user for an optional tool,
 * then either turns editing on and advances when a tool was given, or jumps to tab 1 on a basic
 * page. Pending changes are measured by comparing the current user with SavedUser, and editing is
 * switched off again after a successful save.
 */
using System;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.Controller.Old
{
    public sealed class MyProfileController<TK, TNK> : ProfileController<IProfilePage<TK, TNK>, TK, TNK>
        where TK : IBranolioController, IEditable, IEditableControllerForModel<BranolioTool>
        where TNK : IEditableControllerForModel<NonBranolioTool>, IEditable
    {
        /// <summary>
        /// May be null; PageAndChildrenLoadedAsync picks its path by whether a tool was supplied.
        /// </summary>
        private readonly BranolioTool tool;

        public MyProfileController(ICloningApplication application, IProfilePage<TK, TNK> page, BranolioTool tool) : base(application, page, ProfilePageKind.Basic)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (application == null)
                throw new ArgumentNullException(nameof(application));

            // Starts as an empty User, so pending changes are judged against a blank profile.
            SavedUser = new User();
            this.tool = tool;
            FirstPass = true;
        }

        public override bool HasPendingChanges => !(User == SavedUser);

        private bool FirstPass { get; set; }

        private User SavedUser { get; }

        protected override async Task AfterSaveAsync(bool success)
        {
            if (success) await SetEditableAsync(false);
        }

        protected override Task PageAndChildrenLoadedAsync()
        {
            // All steps run under one progress indicator, and the page is made read-only before
            // the reload so the user is not edited while it loads.
            return WithProgressAsync(async () =>
            {
                await SetEditableAsync(false);
                await ReloadUserAsync(tool);
                if (tool != null)
                {
                    await SetEditableAsync(true);
                    await NextAsync();
                }
                else if (DataController.ProfilePageKind == ProfilePageKind.Basic)
                    await GotoTabAsync(1);
            });
        }
    }
}
