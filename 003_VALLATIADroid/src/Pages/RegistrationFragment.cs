/*
 * Registration page on ProfileFragment, built with true for its base, whose menu switches from a
 * help item to a registration item once the user has changed tabs.
 */
using System;
using Android.Views;
using VALLATIA.Droid.Controls;
using VALLATIA.Portable;
using VALLATIA.Portable.Controller.Old;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Pages;
using AView = Android.Views.View;

namespace VALLATIA.Droid.Pages {
   public sealed class RegistrationFragment : ProfileFragment<RegistrationController<BranolioController, NonBranolioController>> {
    private bool seenProducts;

    public override string Title => Loc.Registration;

    protected override int LayoutId => Resource.Layout.fragment_user;

    public RegistrationFragment() : base(true) { }

    protected override RegistrationController<BranolioController, NonBranolioController> GetController() {
      TabChanged += (sender, e) => {
        // Set on the first tab change and never reset; invalidating the options menu asks for it
        // to be rebuilt with the new value.
        seenProducts = true;
        Activity?.InvalidateOptionsMenu();
      };
      return new RegistrationController<BranolioController, NonBranolioController>(App.Current, this);
    }

    protected override void SetMenuItemsVisibility(IMenu menu, Func<bool> isWalletSelected) {
      IMenuItem profileItem = menu.FindItem(Resource.Id.menuproducts_item);
      IMenuItem cancelItem = menu.FindItem(Resource.Id.menumapcancel_item);
      IMenuItem saveItem = menu.FindItem(Resource.Id.menusearch_item);
      IMenuItem helpItem = menu.FindItem(Resource.Id.menumore_item);
      IMenuItem refreshItem = menu.FindItem(Resource.Id.menurefresh_item);
      IMenuItem registrationItem = menu.FindItem(Resource.Id.menuView_item);
      IMenuItem editItem = menu.FindItem(Resource.Id.menureset_item);


      profileItem.SetVisible(false);
      cancelItem.SetVisible(false);
      saveItem.SetVisible(false);
      // Help shows until any tab change and registration after it; profile, cancel, save, refresh
      // and edit stay hidden here.
      helpItem.SetVisible(!seenProducts);
      refreshItem.SetVisible(false);
      registrationItem.SetVisible(seenProducts);
      editItem.SetVisible(false);
    }
  }
}
