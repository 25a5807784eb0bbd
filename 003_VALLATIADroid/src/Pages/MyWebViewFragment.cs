/*
 * Abstract base for pages that show a web app in a WebView; subclasses supply only Url, and
 * OnPageCreate builds the WebView and a WebViewGenericController pointed at that address. Five
 * action-button objects (cart, edit, save, cancel, help) hold the Show and Badge state that the
 * options menu reflects. Each button is built with a callback that invalidates the activity's
 * options menu, which makes Android call OnCreateOptionsMenu again, where SetMenuItemsVisibility
 * reapplies that state. A selected item is routed to its button, which either navigates the
 * WebView or runs a JavaScript callback, and the WebView is destroyed in OnDestroy.
 */
using System;
using Android.OS;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Shared.Controller.WebApp.Pages;
using VALLATIA.Droid.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using AndroidX.Core.View;
using Android.App;
using Android.Views;
using Android.Widget;

namespace VALLATIA.Droid.Pages
{
    // ReSharper disable once InconsistentNaming
    public abstract class MyWebViewFragment : CrossFragment<WebViewGenericController>
    {
        protected override int LayoutId => Resource.Layout.FragmentCrossWebView;

        private MyWebView webView;

        protected abstract string Url { get; }

        /// <summary>
        /// Read from Portable.App.Current when the fragment is constructed; it is also exposed
        /// through Application and used to resolve button URLs.
        /// </summary>
        private ICloningApplication application = Portable.App.Current;

        public override IServerUtilsApplication Application => application;

        public MyWebViewActionBadgeButton CartButton;

        public MyWebViewActionButton EditButton;

        public MyWebViewActionButton SaveButton;

        public MyWebViewActionButton CancelButton;

        public MyWebViewActionButton HelpButton;

        /// <summary>
        /// The lambdas read Activity only when they are invoked, so they need the fragment to be
        /// attached to an activity at that moment.
        /// </summary>
        protected MyWebViewFragment()
        {
            CartButton = new MyWebViewActionBadgeButton(() => Activity.InvalidateOptionsMenu());
            EditButton = new MyWebViewActionButton(() => Activity.InvalidateOptionsMenu());
            SaveButton = new MyWebViewActionButton(() => Activity.InvalidateOptionsMenu());
            CancelButton = new MyWebViewActionButton(() => Activity.InvalidateOptionsMenu());
            HelpButton = new MyWebViewActionButton(() => Activity.InvalidateOptionsMenu());
        }

        protected override WebViewGenericController OnPageCreate(View view)
        {
            // The WebView is kept in a field because menu actions navigate it and OnDestroy
            // releases it.
            webView = MyWebView.FromId(view, Resource.Id.WebView, MyWebView.ProgressBarStyle.Default_Circle);
            webView.Fragment = this;

            return new WebViewGenericController(application, this, webView, Url);
        }

        /// <summary>
        /// Setting HasOptionsMenu is what makes Android call OnCreateOptionsMenu for this fragment;
        /// the method is sealed so subclasses cannot skip it.
        /// </summary>
        public sealed override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // ReSharper disable once ArrangeThisQualifier
            HasOptionsMenu = true;
        }

        public override void OnDestroy()
        {
            // webView stays null if OnPageCreate never ran, hence the null-conditional call.
            webView?.Destroy();
            base.OnDestroy();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (menu == null)
                throw new ArgumentNullException(nameof(menu));
            if (inflater == null)
                throw new ArgumentNullException(nameof(inflater));

            // The menu is inflated again on every creation, so visibility always starts from the
            // resource defaults before the buttons' state is applied.
            inflater.Inflate(Resource.Menu.my_web_app, menu);

            SetMenuItemsVisibility(menu);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// FindItem results are used without null checks, so the my_web_app menu must contain all
        /// seven of these ids.
        /// </summary>
        protected void SetMenuItemsVisibility(IMenu menu)
        {
            var editMenuItem = menu.FindItem(Resource.Id.menu_edit);
            var saveMenuItem = menu.FindItem(Resource.Id.save_changes);
            var cancelMenuItem = menu.FindItem(Resource.Id.cancel_changes);
            var searchMenuItem = menu.FindItem(Resource.Id.action_search);
            var refreshMenuItem = menu.FindItem(Resource.Id.refresh);
            var cartMenuItem = menu.FindItem(Resource.Id.cart);
            var helpMenuItem = menu.FindItem(Resource.Id.help);

            editMenuItem.SetVisible(EditButton.Show);
            saveMenuItem.SetVisible(SaveButton.Show);
            cancelMenuItem.SetVisible(CancelButton.Show);

            searchMenuItem.SetVisible(false); // Control not implemented.
            refreshMenuItem.SetVisible(false); // Control not implemented.

            cartMenuItem.SetVisible(CartButton.Show);
            helpMenuItem.SetVisible(HelpButton.Show);

            // The badge shows the button's Badge text when it is not blank and is set to Gone
            // otherwise; Visibility is written only when it actually changes.
            if (CartButton.Show)
            {
                var actionView = MenuItemCompat.GetActionView(cartMenuItem);

                var badgeTextView = (TextView)actionView.FindViewById(Resource.Id.cart_badge);
                if (badgeTextView != null)
                {
                    if (!string.IsNullOrWhiteSpace(CartButton.Badge))
                    {
                        badgeTextView.Text = CartButton.Badge;
                        if (badgeTextView.Visibility != ViewStates.Visible)
                            badgeTextView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        if (badgeTextView.Visibility != ViewStates.Gone)
                            badgeTextView.Visibility = ViewStates.Gone;
                    }
                }

                // A menu item with its own action view does not route taps to
                // OnOptionsItemSelected by itself, so the click is forwarded here.
                actionView.Click += (sender, e) => OnOptionsItemSelected(cartMenuItem);
            }
        }

        /// <summary>
        /// The menu is hidden while the action runs, and the finally block shows it again even if
        /// the action throws. Search, refresh and unknown ids do nothing before the base handler is
        /// called.
        /// </summary>
        public sealed override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            try
            {
                SetMenuVisibility(false);

                switch (item.ItemId)
                {
                    case Resource.Id.cart:
                        ActionButtonToExecute(CartButton);
                        break;
                    case Resource.Id.menu_edit:
                        ActionButtonToExecute(EditButton);
                        break;
                    case Resource.Id.save_changes:
                        ActionButtonToExecute(SaveButton);
                        break;
                    case Resource.Id.cancel_changes:
                        ActionButtonToExecute(CancelButton);
                        break;
                    case Resource.Id.help:
                        ActionButtonToExecute(HelpButton);
                        break;
                    case Resource.Id.action_search:
                        break; // Control not implemented.
                    case Resource.Id.refresh:
                        break; // Control not implemented.
                    default:
                        break;
                }

                return base.OnOptionsItemSelected(item);
            }
            finally
            {
                SetMenuVisibility(true);
            }
        }

        /// <summary>
        /// A non-blank Url takes precedence and is resolved through WebAppUrl. JsCallback runs only
        /// when Url is blank, and nothing happens when both are blank. The script's result is
        /// ignored because the callback passed is null.
        /// </summary>
        private void ActionButtonToExecute(MyWebViewActionButton button)
        {
            if (!string.IsNullOrWhiteSpace(button.Url))
            {
                webView.Navigate(application.WebAppUrl(button.Url));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(button.JsCallback))
                {
                    webView.EvaluateJavascript($"{button.JsCallback}", null);
                }
            }
        }
    }
}
