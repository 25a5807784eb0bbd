/*
 * Profile page for the user's own account, passing false to ProfileFragment and handing an
 * optional BranolioTool to its controller; the parameterless constructor passes null. Creating the
 * controller also hooks tab changes, and the menu shows profile, cancel or save items depending on
 * edit mode and whether the wallet tab is selected.
 */
using System;
using Android.OS;
using Android.Views;
using VALLATIA.Droid.Controls;
using VALLATIA.Portable;
using VALLATIA.Portable.Controller.Old;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;
using System.Threading.Tasks;
using AView = Android.Views.View;

namespace VALLATIA.Droid.Pages {
  public sealed class MyProfileFragment : ProfileFragment<MyProfileController<BranolioController, NonBranolioController>> {
    private readonly BranolioTool tool;

    public MyProfileFragment() : this(null) { }

    public MyProfileFragment(BranolioTool tool) : base(false) {
      this.tool = tool;
    }

    public override string Title => Loc.My_profile;

    protected override int LayoutId => Resource.Layout.fragment_user;

    protected override MyProfileController<BranolioController, NonBranolioController> GetController() {
      TabChanged += (sender, e) => {
        // Wallet links show only outside edit mode. Switching to the wallet tab while editing
        // starts GotoPreviousAsync on the thread pool without awaiting it.
        ShowHideWalletLinks(!IsEditing);
        if (IsEditing && IsWalletSelected()) Task.Run<Task>(GotoPreviousAsync);
      };
      return new MyProfileController<BranolioController, NonBranolioController>(App.Current, this, tool);
    }

    protected override void SetMenuItemsVisibility(IMenu menu, Func<bool> isWalletTabSelected) {
      // A null delegate counts as the wallet tab not being selected.
      bool isWalletTabSelectedValue = isWalletTabSelected?.Invoke() ?? false;

      IMenuItem profileItem = menu.FindItem(Resource.Id.menuproducts_item);
      IMenuItem cancelItem = menu.FindItem(Resource.Id.menumapcancel_item);
      IMenuItem saveItem = menu.FindItem(Resource.Id.menusearch_item);
      IMenuItem registrationItem = menu.FindItem(Resource.Id.menuView_item);
      IMenuItem helpItem = menu.FindItem(Resource.Id.menumore_item);
      IMenuItem editItem = menu.FindItem(Resource.Id.menureset_item);
      IMenuItem refreshItem = menu.FindItem(Resource.Id.menurefresh_item);

      // Profile shows outside editing, cancel and save while editing, and all three are hidden on
      // the wallet tab; the remaining items stay hidden.
      profileItem.SetVisible(!IsEditing && !isWalletTabSelectedValue);
      cancelItem.SetVisible(IsEditing && !isWalletTabSelectedValue);
      saveItem.SetVisible(IsEditing && !isWalletTabSelectedValue);
      registrationItem.SetVisible(false);
      helpItem.SetVisible(false);
      editItem.SetVisible(false);
      refreshItem.SetVisible(false);
    }
  }
}
