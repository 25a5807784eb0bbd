/*
 * Shows a profile page, using the profile-with-wallet layout, whose options menu changes once the
 * user switches tabs. GetController builds the page's MissingDataController and attaches a
 * TabChanged handler. That handler sets a flag and asks the activity to rebuild its menu.
 * SetMenuItemsVisibility then reads the flag to choose between the submit and invite actions.
 */
using System;
using System.Diagnostics;
using VALLATIA.Droid.Controls;
using VALLATIA.Portable;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Controller.Old;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Droid.Pages
{
    public sealed class MissingDataFragment : ProfileFragment<MissingDataController<BranolioController, NonBranolioController>>
    {
        /// <summary>
        /// Starts false and is only ever set to true by the TabChanged handler, so the invite state
        /// lasts for the rest of the fragment's life.
        /// </summary>
        private bool seenProducts = false;

        public MissingDataFragment() : base(false) { }

        public override string Title => Loc.My_profile;
        protected override int LayoutId => Resource.Layout.EditProfileWithWallet;

        protected override MissingDataController<BranolioController, NonBranolioController> GetController()
        {
            TabChanged += (sender, e) =>
            {
                seenProducts = true;
                // Activity is null while the fragment is detached; the menu is then left as it is.
                Activity?.InvalidateOptionsMenu();
            };
            return new MissingDataController<BranolioController, NonBranolioController>(App.Current, this);
        }

        protected override void SetMenuItemsVisibility(Android.Views.IMenu menu, Func<bool> isWalletSelected)
        {
            var nextItem = menu.FindItem(Resource.Id.next);
            var inviteItem = menu.FindItem(Resource.Id.invite);
            var printItem = menu.FindItem(Resource.Id.print);
            var submitItem = menu.FindItem(Resource.Id.submit);
            var submitRightItem = menu.FindItem(Resource.Id.submitRight);
            var closeItem = menu.FindItem(Resource.Id.skip);
            var cancelItem = menu.FindItem(Resource.Id.cancel);
            nextItem.SetVisible(false);
            submitItem.SetVisible(false);
            printItem.SetVisible(false);
            // Exactly one of submitRight and invite is visible: submitRight before any tab change,
            // invite after it.
            submitRightItem.SetVisible(!seenProducts);
            inviteItem.SetVisible(seenProducts);
            closeItem.SetVisible(false);
            cancelItem.SetVisible(false);
        }
    }
}
