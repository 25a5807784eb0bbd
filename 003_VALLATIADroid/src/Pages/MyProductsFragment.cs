/*
 * Backs the products tab with two parallel grids of tools, one for Branolio tools and one for
 * non-Branolio tools. SetupViews looks up each widget in the my_products layout, keeps the raw
 * Android view in a private field, and exposes a portable wrapper through the matching interface
 * property. OnAutoCreate reads those private fields, so SetupViews must run first. It then builds
 * an editable adapter list and a ProductsGrid for each tool kind, appends label tags to their
 * texts, and wires the wallet image to the tab-switch delegate. The four name-keyed dictionaries
 * expose the same wrappers to portable code by layout id name.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable;
using VALLATIA.Portable.Controller.Old;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Old;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.Portable.View.Pages;
using System.Threading.Tasks;
using VALLATIA.Portable;
using VALLATIA.Portable.Extensions;
using VALLATIA.DroidLibrary.Fragments;

namespace VALLATIA.Droid.Pages
{
    public sealed class MyProductsFragment : AutoFragment, IMyProductsPage<Controls.BranolioController, Controls.NonBranolioController>
    {
        /// <summary>
        /// The owning page supplies this delegate to switch to a tab by index; it is null when the
        /// fragment is built with the default argument.
        /// </summary>
        private readonly Func<int, Task> goToTabAction;

        /// <summary>
        /// These raw Android views stay null until SetupViews assigns them, and OnAutoCreate
        /// depends on them.
        /// </summary>
        private RadioButton hasBranolioTools = null;
        private RadioButton hasntBranolioTools = null;
        private LinearLayout branolioTable = null;
        private Button addBranolioButton = null;
        private TextView addBranolioLabel = null;
        private TextView branolioLabel1 = null;
        private TextView branolioLabel2 = null;
        private RadioButton hasNonBranolioTools = null;
        private RadioButton hasntNonBranolioTools = null;
        private LinearLayout nonBranolioTable = null;
        private Button addNonBranolioButton = null;
        private TextView addNonBranolioLabel = null;
        private TextView nonBranolioLabel1 = null;
        private TextView nonBranolioLabel2 = null;
        private global::Android.Views.View goto_wallet_image_my_products = null;

        private ImageView gotoWallet;

        protected override int LayoutId { get { return Resource.Layout.my_products; } }
        /// <summary>
        /// These portable wrappers are assigned in SetupViews, each around the raw view of the same
        /// name.
        /// </summary>
        public IToggleButton HasBranolioTools { get; private set; }
        public IToggleButton HasntBranolioTools { get; private set; }
        public IControl BranolioTable { get; private set; }
        public IButton AddBranolioButton { get; private set; }
        public ILabel AddBranolioLabel { get; private set; }
        public ILabel BranolioLabel1 { get; private set; }
        public ILabel BranolioLabel2 { get; private set; }
        public IToggleButton HasNonBranolioTools { get; private set; }
        public IToggleButton HasntNonBranolioTools { get; private set; }
        public IControl NonBranolioTable { get; private set; }
        public IButton AddNonBranolioButton { get; private set; }
        public ILabel AddNonBranolioLabel { get; private set; }
        public ILabel NonBranolioLabel1 { get; private set; }
        public ILabel NonBranolioLabel2 { get; private set; }
        public IControl Goto_wallet_image_my_products { get; private set; }

        /// <summary>
        /// Each widget is found by id and then wrapped. The Branolio and non-Branolio groups are
        /// set up the same way with separate ids.
        /// </summary>
        protected override void SetupViews(View view)
        {
            this.hasBranolioTools = view.FindViewById<RadioButton>(Resource.Id.hasBranolioTools);
            HasBranolioTools = new MyRadioButton(this.hasBranolioTools);
            this.hasntBranolioTools = view.FindViewById<RadioButton>(Resource.Id.hasntBranolioTools);
            HasntBranolioTools = new MyRadioButton(this.hasntBranolioTools);
            this.branolioTable = view.FindViewById<LinearLayout>(Resource.Id.branolioTable);
            BranolioTable = new MyLinearLayout(this.branolioTable);
            this.addBranolioButton = view.FindViewById<Button>(Resource.Id.addBranolioButton);
            AddBranolioButton = new MyButton(this.addBranolioButton);
            this.addBranolioLabel = view.FindViewById<TextView>(Resource.Id.addBranolioLabel);
            AddBranolioLabel = new MyTextView(this.addBranolioLabel);
            this.branolioLabel1 = view.FindViewById<TextView>(Resource.Id.branolioLabel1);
            BranolioLabel1 = new MyTextView(this.branolioLabel1);
            this.branolioLabel2 = view.FindViewById<TextView>(Resource.Id.branolioLabel2);
            BranolioLabel2 = new MyTextView(this.branolioLabel2);
            this.hasNonBranolioTools = view.FindViewById<RadioButton>(Resource.Id.hasNonBranolioTools);
            HasNonBranolioTools = new MyRadioButton(this.hasNonBranolioTools);
            this.hasntNonBranolioTools = view.FindViewById<RadioButton>(Resource.Id.hasntNonBranolioTools);
            HasntNonBranolioTools = new MyRadioButton(this.hasntNonBranolioTools);
            this.nonBranolioTable = view.FindViewById<LinearLayout>(Resource.Id.nonBranolioTable);
            NonBranolioTable = new MyLinearLayout(this.nonBranolioTable);
            this.addNonBranolioButton = view.FindViewById<Button>(Resource.Id.addNonBranolioButton);
            AddNonBranolioButton = new MyButton(this.addNonBranolioButton);
            this.addNonBranolioLabel = view.FindViewById<TextView>(Resource.Id.addNonBranolioLabel);
            AddNonBranolioLabel = new MyTextView(this.addNonBranolioLabel);
            this.nonBranolioLabel1 = view.FindViewById<TextView>(Resource.Id.nonBranolioLabel1);
            NonBranolioLabel1 = new MyTextView(this.nonBranolioLabel1);
            this.nonBranolioLabel2 = view.FindViewById<TextView>(Resource.Id.nonBranolioLabel2);
            NonBranolioLabel2 = new MyTextView(this.nonBranolioLabel2);
            this.goto_wallet_image_my_products = view.FindViewById(Resource.Id.goto_wallet_image_my_products);
            Goto_wallet_image_my_products = new MyView(this.goto_wallet_image_my_products);
        }

        /// <summary>
        /// Each read builds a new dictionary, so entries added to the returned map are not kept.
        /// The keys are the layout id names written as strings.
        /// </summary>
        public IReadOnlyDictionary<string, IToggleButton> ToggleButtonList =>
            new Dictionary<string, IToggleButton>
            {
                {"hasBranolioTools", HasBranolioTools},
                {"hasntBranolioTools", HasntBranolioTools},
                {"hasNonBranolioTools", HasNonBranolioTools},
                {"hasntNonBranolioTools", HasntNonBranolioTools},
            };

        /// <summary>
        /// The wallet image is listed here as a plain control, separately from the clickable
        /// ImageView kept in gotoWallet.
        /// </summary>
        public IReadOnlyDictionary<string, IControl> ControlList =>
            new Dictionary<string, IControl>
            {
                {"branolioTable", BranolioTable},
                {"nonBranolioTable", NonBranolioTable},
                {"goto_wallet_image_my_products", Goto_wallet_image_my_products},
            };

        /// <summary>
        /// This dictionary holds only the two add buttons, keyed by their layout id names.
        /// </summary>
        public IReadOnlyDictionary<string, IButton> ButtonList =>
            new Dictionary<string, IButton>
            {
                {"addBranolioButton", AddBranolioButton},
                {"addNonBranolioButton", AddNonBranolioButton},
            };

        /// <summary>
        /// OnAutoCreate walks the values of this map to apply label tags, so any label added here
        /// also gets its tag appended.
        /// </summary>
        public IReadOnlyDictionary<string, ILabel> LabelList =>
            new Dictionary<string, ILabel>
            {
                {"addBranolioLabel", AddBranolioLabel},
                {"branolioLabel1", BranolioLabel1},
                {"branolioLabel2", BranolioLabel2},
                {"addNonBranolioLabel", AddNonBranolioLabel},
                {"nonBranolioLabel1", NonBranolioLabel1},
                {"nonBranolioLabel2", NonBranolioLabel2},
            };

        /// <summary>
        /// The delegate is optional and is stored as given, including null.
        /// </summary>
        public MyProductsFragment(Func<int, Task> goToTabAction = null)
        {
            this.goToTabAction = goToTabAction;
        }

        /// <summary>
        /// These stay null until OnAutoCreate builds the grids.
        /// </summary>
        public IProductsGrid<BranolioTool, Controls.BranolioController> BranolioGrid { get; private set; }
        public IProductsGrid<NonBranolioTool, Controls.NonBranolioController> NonBranolioGrid { get; private set; }

        public override string Title => Loc.My_products;

        protected override void OnAutoCreate(View view)
        {
            // The cast with "as" yields null if the branolioTable view in the layout is not an
            // AdapterLinearLayout, so the layout and this cast must stay in step.
            var list = new VALLATIA.Droid.Controls.My.MyEditableAdapterLinearLayout<BranolioTool, Controls.BranolioController>(this.branolioTable as Controls.AdapterLinearLayout, Resource.Layout.branolio_row, App.Current);
            // The last argument creates one BranolioController for each tool row shown in the grid.
            BranolioGrid = new VALLATIA.Portable.View.Controls.ProductsGrid<BranolioTool, Controls.BranolioController>(HasBranolioTools, HasntBranolioTools, list, AddBranolioButton, AddBranolioLabel, BranolioLabel1, BranolioLabel2, t => new Controls.BranolioController(t));

            // This call builds the non-Branolio grid the same way as the Branolio grid, using its
            // own row layout and its own controller per tool.
            var nonList = new VALLATIA.Droid.Controls.My.MyEditableAdapterLinearLayout<NonBranolioTool, Controls.NonBranolioController>(this.nonBranolioTable as Controls.AdapterLinearLayout, Resource.Layout.non_branolio_row, App.Current);
            NonBranolioGrid = new ProductsGrid<NonBranolioTool, Controls.NonBranolioController>(HasNonBranolioTools, HasntNonBranolioTools, nonList, AddNonBranolioButton, AddNonBranolioLabel, NonBranolioLabel1, NonBranolioLabel2, t => new Controls.NonBranolioController(t));

            // Each label whose Tag is not null, empty or whitespace gets the tag appended to its
            // current text. For example, text "Tools" with tag " *" becomes "Tools *". Labels
            // without a usable tag keep their text.
            foreach (var label in this.LabelList.Values)
            {
                if (!string.IsNullOrWhiteSpace(label.Tag))
                {
                    label.Text.Value = label.Text.Value + label.Tag;
                }
            }

            // This looks up the same id stored in goto_wallet_image_my_products, but as an
            // ImageView so its Click event can be hooked.
            this.gotoWallet = view.FindViewById<ImageView>(Resource.Id.goto_wallet_image_my_products);
            this.gotoWallet.Click += this.GoToWallet;
        }

        /// <summary>
        /// The two wallet views are shown only when the app reports the wallet as visible and show
        /// is true. Visible with show false gives Gone, which also frees the views' layout space.
        /// Any exception is caught and ignored, so the call has no effect if either view cannot be
        /// found.
        /// </summary>
        public void ShowHideWalletLink(bool show)
        {
            try
            {
                var lblWallet = this.View.FindViewById(Resource.Id.linear_label_layout_wallet);
                var imgWallet = this.View.FindViewById(Resource.Id.goto_wallet_layout_my_products);

                bool setShow = App.Current.UI.IsWalletVisible().Value && show;
                lblWallet.Visibility = imgWallet.Visibility = setShow ? ViewStates.Visible : ViewStates.Gone;
            }
            catch(Exception ex) { }
        }

        /// <summary>
        /// Index 2 is the wallet tab, because ProfileFragment yields myWallet third from
        /// GetChildFragments and tests CurrentItem == 2 for the wallet.
        /// </summary>
        private async void GoToWallet(object sender, EventArgs args)
        {
            await this.goToTabAction(2);
        }
    }
}
