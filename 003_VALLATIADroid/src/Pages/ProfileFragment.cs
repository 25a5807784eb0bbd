/*
 * Provides the abstract base for the tabbed profile page, whose three tabs are personal data,
 * products and wallet. The constructor creates all three child fragments and gives the first two
 * GotoTabAsync, so their wallet links can switch tabs. The options menu is inflated from the
 * profile resource, and the subclass decides which items are visible. A selected item raises one
 * of five events while the menu is hidden. SetEditable enters or leaves editing by hiding the
 * wallet links, refreshing the menu, hiding the keyboard when leaving, and enabling the wallet tab
 * only outside editing. Subclasses supply the controller through GetController, which
 * InnerOnPageCreate calls after it finds the loading indicator.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Old;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Old;
using System.Collections.Generic;
using Android.Views.InputMethods;
using Android.Content;
using VALLATIA.Portable.Extensions;
using System.Threading.Tasks;
using Java.Util;

namespace VALLATIA.Droid.Pages
{
    public abstract class ProfileFragment<T> : TabbedFragment<T>, IProfilePage<Controls.BranolioController, Controls.NonBranolioController> where T : IProfileController
    {
        /// <summary>
        /// These are created once per instance, and their order in GetChildFragments fixes the tab
        /// indices 0, 1 and 2.
        /// </summary>
        private readonly MyDataFragment myData;
        private readonly MyProductsFragment myProducts;
        private readonly MyWalletWebViewFragment myWallet;

        private LinearLayout loadingIndicator;

        public event EventHandler Cancel;
        public event EventHandler Edit;
        public event EventHandler Next;
        public event EventHandler Register;
        public event EventHandler Save;

        /// <summary>
        /// userRegistration reaches only the wallet fragment.
        /// </summary>
        protected ProfileFragment(bool userRegistration = false)
            : base()
        {
            this.myData = new MyDataFragment(this.GotoTabAsync);
            this.myProducts = new MyProductsFragment(this.GotoTabAsync);
            this.myWallet = new MyWalletWebViewFragment(userRegistration);
        }

        /// <summary>
        /// Each read wraps the current field in a new MyView; the field is set only in
        /// InnerOnPageCreate.
        /// </summary>
        public IControl LoadingIndicator => new MyView<LinearLayout>(this.loadingIndicator);

        public IMyDataPage MyData => this.myData;
        public IMyProductsPage<Controls.BranolioController, Controls.NonBranolioController> MyProducts => this.myProducts;
        public IPage MyWallet => this.myWallet;
        public bool HasPendingChanges => this.Controller.HasPendingChanges;

        protected bool IsEditing { get; private set; }
        protected override int PagerID => Resource.Id.pager;
        protected override int TabsID => Resource.Id.tabs;

        /// <summary>
        /// Setting HasOptionsMenu is what makes Android call OnCreateOptionsMenu for this fragment.
        /// </summary>
        public sealed override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (menu == null)
            {
                throw new ArgumentNullException(nameof(menu));
            }

            if (inflater == null)
            {
                throw new ArgumentNullException(nameof(inflater));
            }

            inflater.Inflate(Resource.Menu.profile, menu);
            // IsWalletSelected is passed as a delegate, so the subclass can check the current tab
            // when it chooses instead of receiving a fixed value.
            this.SetMenuItemsVisibility(menu, this.IsWalletSelected);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        protected bool IsWalletSelected()
        {
            return this.CurrentItem == 2;
        }

        protected void ShowHideWalletLinks(bool show)
        {
            this.myData?.ShowHideWalletLink(show);
            this.myProducts?.ShowHideWalletLink(show);
        }

        /// <summary>
        /// The menu is hidden before a handler runs and restored in finally, even if a handler
        /// throws. Several ids map to the same event. An unmatched id raises nothing but still
        /// reaches the base handler.
        /// </summary>
        public sealed override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            try
            {
                this.SetMenuVisibility(false);

                switch (item.ItemId)
                {
                    case Resource.Id.edit:
                    case Resource.Id.menuproducts_item:
                        this.Edit?.Invoke(this, EventArgs.Empty);
                        break;
                    case Resource.Id.cancel:
                    case Resource.Id.menumapcancel_item:
                        this.Cancel?.Invoke(this, EventArgs.Empty);
                        break;
                    case Resource.Id.registerUser:
                    case Resource.Id.menuView_item:
                        this.Register?.Invoke(this, EventArgs.Empty);
                        break;
                    case Resource.Id.save:
                    case Resource.Id.menusearch_item:
                    case Resource.Id.submitRight:
                        this.Save?.Invoke(this, EventArgs.Empty);
                        break;
                    case Resource.Id.next:
                        this.Next?.Invoke(this, EventArgs.Empty);
                        break;
                }

                return base.OnOptionsItemSelected(item);
            }
            finally
            {
                this.SetMenuVisibility(true);
            }
        }

        /// <summary>
        /// IsEditing is recorded before the Activity check, so the state is kept even when there is
        /// no activity yet. The UI updates are then skipped.
        /// </summary>
        public void SetEditable(bool editable)
        {
            this.IsEditing = editable;

            if (this.Activity == null)
                return;

            // Hide or show wallet links
            this.ShowHideWalletLinks(!this.IsEditing);

            // Request for options to be refreshed
            this.Activity.InvalidateOptionsMenu();

            // The keyboard is hidden only when leaving edit mode.
            if (!this.IsEditing)
            {
                App.Current.UI.HideKeyboard();
            }

            // Enable or disable wallet
            bool walletEnabled = App.Current.UI.IsWalletVisible().Value && !this.IsEditing;
            // Tab 2 is the wallet, so it stays disabled throughout editing even when the wallet is
            // visible.
            this.EnableDisableTab(2, walletEnabled);
        }

        protected override IEnumerable<AutoFragment> GetChildFragments()
        {
            yield return this.myData;
            yield return this.myProducts;
            yield return this.myWallet;
        }

        protected abstract T GetController();
        protected abstract void SetMenuItemsVisibility(IMenu menu, Func<bool> walletTabSelected = null);

        /// <summary>
        /// This runs when the page is created. It finds the loading indicator first, so
        /// LoadingIndicator wraps a real view before the subclass's controller exists.
        /// </summary>
        protected sealed override T InnerOnPageCreate(View view)
        {
            this.loadingIndicator = view.FindViewById<LinearLayout>(Resource.Id.layoutProgressIndicator);

            return this.GetController();
        }

        public override IServerUtilsApplication Application => App.Current;

        /// <summary>
        /// These explicit interface members forward to the TabbedFragment base implementations.
        /// </summary>
        Task IProfilePage<Controls.BranolioController, Controls.NonBranolioController>.GotoPreviousAsync()
        {
            return base.GotoPreviousAsync();
        }

        Task IProfilePage<Controls.BranolioController, Controls.NonBranolioController>.GotoNextAsync()
        {
            return base.GotoNextAsync();
        }

        Task IProfilePage<Controls.BranolioController, Controls.NonBranolioController>.GotoTabAsync(int tabId)
        {
            return base.GotoTabAsync(tabId);
        }
    }
}
