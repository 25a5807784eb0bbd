/*
 * Builds the wallet screen by wrapping three labels and a transaction list from the inflated
 * layout and handing them, with the registration flag, to a WalletController that drives them.
 * Each transaction row is filled by the static Bind method, which is given to the list as its cell
 * binder. All view wiring happens in OnAutoCreate, since SetupViews is empty.
 */
using Android.Widget;
using System;
using Android.Views;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable.Application.ServerUtils;
using AppX = VALLATIA.Portable.App;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.Model.Server;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Properties;

namespace VALLATIA.Droid.Pages
{
    public sealed class MyWalletFragment : AutoFragment
    {
        private View storedView;

        /// <summary>
        /// Set once in the constructor and passed as the last argument to WalletController.
        /// </summary>
        private readonly bool userRegistration;

        public override string Title => Loc.My_wallet;

        protected override int LayoutId => Resource.Layout.FragmentMyWallet;

        public WalletController WalletController { get; set; }

        public MyWalletFragment(bool userRegistrationInProgress = false)
        {
            userRegistration = userRegistrationInProgress;
        }

        /// <summary>
        /// Fills one MyWalletTransactionCell row from a transaction. Every lookup tolerates a
        /// missing view, so a cell layout without one of these ids skips that field instead of
        /// throwing.
        /// </summary>
        private static void Bind(Transaction model, View view)
        {
            // Writes a null value as an empty string. It returns the TextView, or null when the id
            // is absent, so the caller can adjust it further.
            TextView SetText(int id, string value)
            {
                var textView = view.FindViewById<TextView>(id);
                if (textView != null)
                    textView.Text = value ?? string.Empty;
                return textView;
            }

            // The date text is produced only when CreatedAt has a value; otherwise null reaches
            // SetText and the field becomes empty.
            SetText(Resource.Id.transaction_date, model.CreatedAt.HasValue ? ShortDateConverter.Convert(model.CreatedAt.Value) : null);
            SetText(Resource.Id.transaction_description, model.Description);
            SetText(Resource.Id.transaction_amount, model.Amount.ToString());
            var state = SetText(Resource.Id.transaction_state, model.State);
            // A null or whitespace State hides the state label with Gone, so it takes no space in
            // the row.
            if (state != null)
                state.Visibility = string.IsNullOrWhiteSpace(model.State) ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override void OnAutoCreate(View view)
        {
            storedView = view;

            var describeSelectionLbl = MyTextView<TextView>.FromId(view, Resource.Id.describe_selection);
            var buyLicenseLbl = MyTextView<TextView>.FromId(view, Resource.Id.buy_license);
            var describeBalanceLbl = MyTextView<TextView>.FromId(view, Resource.Id.describe_balance);

            // Each transaction is rendered with the MyWalletTransactionCell layout and filled
            // through Bind.
            var transactionList = MyAdapterLinearLayout.FromId<Transaction>(view, Resource.Id.transaction_list, Resource.Layout.MyWalletTransactionCell, Bind);

            WalletController = new WalletController(AppX.Current, this, buyLicenseLbl, describeSelectionLbl,
                                                    describeBalanceLbl, transactionList, null, userRegistration);
        }

        protected override void SetupViews(View view)
        {

        }
    }
}
