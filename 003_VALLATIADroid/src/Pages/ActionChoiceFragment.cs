/*
 * Builds the action-choice page and a few web pages. ActionChoiceFragment reads tool, feature and
 * OBD state once, when the page is created. It hides the buttons whose option is unavailable and
 * passes the same flags, the buttons and the next page to ActionChoiceController. Most web
 * fragments differ only in relative URL and title. MyWalletWebViewFragment drives its own web view
 * to the wallet profile page unless a registration is in progress.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.DroidLibrary.Serial;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Droid.Pages
{
    public sealed class ActionChoiceFragment : CrossFragment<ActionChoiceController>
    {
        private CloningPage NextPage { get; }

        public override String Title => Loc.ActionChoice_Menu;
        protected override int LayoutId { get; } = Resource.Layout.ActionChoice;

        public ActionChoiceFragment(CloningPage nextPage) { NextPage = nextPage; }

        protected override ActionChoiceController OnPageCreate(View view)
        {
            MyButton backupButton = MyButton.FromId(view, Resource.Id.ActionChoice_button_backup);
            MyButton precodingButton = MyButton.FromId(view, Resource.Id.ActionChoice_button_precoding);
            MyButton diagnosticDeviceButton = MyButton.FromId(view, Resource.Id.ActionChoice_button_diagnostic_device);

            // A tool counts as connected only when its reported serial is non-null and not blank;
            // a null ToolInfo gives false.
            bool toolConnected = !String.IsNullOrWhiteSpace(App.Current.Serial.Controller.ToolInfo?.Serial);
            // The predicate is "PRECODING".Contains, so a feature string matches when "PRECODING"
            // contains it, for example "PRECODING" itself or "CODING". A null Features collection
            // gives null, which == true turns into false.
            bool precodingFeatureEnabled = App.Current.Serial.Controller.Features?.Any("PRECODING"
                .Contains) == true;
			bool OBDEnabled = OBDConnected();

            SetVisibility(backupButton, toolConnected);
            SetVisibility(precodingButton, precodingFeatureEnabled);
            SetVisibility(diagnosticDeviceButton, OBDEnabled);

            return new ActionChoiceController(App.Current, this, backupButton, precodingButton, diagnosticDeviceButton, toolConnected, precodingFeatureEnabled, OBDEnabled, NextPage);
        }

        public override IServerUtilsApplication Application => App.Current;

        #region Support functions

        /// <summary>
        /// Shows or hides the button's parent view, not the button itself. Gone also frees the
        /// space the parent took in the layout. The parent must be a View, or the cast yields null
        /// and the assignment throws.
        /// </summary>
        private void SetVisibility(MyButton button, Boolean enabled)
        {
            ((button.Parent as View)).Visibility =
                enabled
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

		/// <summary>
		/// Any entry in the shared OBD device list enables the diagnostic button.
		/// </summary>
		private bool OBDConnected()
		{
			return AndroidSerialController.OBDDevices
				.Select(device => device)
				.Count() > 0;
		}

        #endregion
    }

    public sealed class MarketFragment : MyWebViewFragment
    {
        protected override String Url => "market/show";
        public override String Title => Loc.Market_Menu;
    }

    public sealed class MyWalletWebViewFragment : AutoFragment
    {

        public override String Title => Loc.My_wallet;
        protected override int LayoutId => Resource.Layout.MyWalletWebViewFragment;

        private View storedView;
        private Controls.My.MyWebView webView;

        private bool UserRegistrationInProgress;

        public MyWalletWebViewFragment(bool userRegistrationInProgress = false)
        {
            UserRegistrationInProgress = userRegistrationInProgress;
        }

        protected override void OnAutoCreate(View view)
        {
            // During registration no web view is looked up, so webView stays null and the
            // null-conditional call in OnDestroy skips it.
            if (UserRegistrationInProgress) { return; }
            storedView = view;
            webView = Controls.My.MyWebView.FromId(view, Resource.Id.MyWalletWebViewFragment_myWalletWebView);
            webView.Navigate(App.Current.WebAppUrl("profile/wallet"));
        }

        protected override void SetupViews(View view)
        {

        }

        public override void OnDestroy()
        {
            webView?.Destroy();
            base.OnDestroy();
        }

    }

    public sealed class PrecodingMavikFragment : MyWebViewFragment
    {
        protected override String Url => "precoding/tree?only_mavik=true";
        public override String Title => Loc.Precoding_Mavik_Menu;
    }

    public sealed class PrecodingTreeFragment : MyWebViewFragment
    {
        protected override String Url => "precoding/tree";
        public override String Title => Loc.Precoding_Menu;
    }

    public sealed class SupportChatFragment : MyWebViewFragment
    {
        protected override String Url => "support/chat";
        public override String Title => Activity.GetString(Resource.String.contact_us);
    }
}
