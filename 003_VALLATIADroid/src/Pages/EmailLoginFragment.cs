/*
 * Runs the email sign-in page, or skips it when the app already holds chain data. When
 * TryGetChainData succeeds, OnCreateView starts a login with that data and returns only a loading
 * spinner in place of the normal layout. Otherwise it inflates pre_registration and gives the
 * password field the activity's custom typeface. OnPageCreate then wraps the email, password,
 * sign-in, remember-me and two span labels in portable control wrappers and hands them to a new
 * CloningEmailLoginController. It disables the app menu before doing so.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Properties;
using VALLATIA.Droid.Controls.My;
using VALLATIA.Droid.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using System;

namespace VALLATIA.Droid.Pages
{
    public sealed class EmailLoginFragment : CrossFragment<CloningEmailLoginController>
    {
        /// <summary>
        /// The page title is the application's name rather than a localized page caption.
        /// </summary>
        public override string Title
        {
            get { return App.Current.Name; }
        }

        protected override int LayoutId => Resource.Layout.pre_registration;

        /// <summary>
        /// A logo resource id is returned only when IsLaunchedByOther reports true; null means the
        /// page shows no logo.
        /// </summary>
        protected override int? LogoId
        {
            get
            {
                if (App.Current.UI.IsLaunchedByOther())
                {
                    return VALLATIA.Droid.Resource.Id.logo;
                }

                return null;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ICloningApplication app = App.Current;

            var chainData = default(string);

            // TryGetChainData fills chainData only on success; on failure the normal inflated
            // layout is built instead.
            if (app.TryGetChainData(out chainData))
            {
                this.TryLoginWithChainData(app, chainData);

                // The login call runs before the spinner view is returned, so the page shows
                // progress while that login proceeds.
                return ShowLoadingViewForChain(container);
            }
            else
            {
                var view = base.OnCreateView(inflater, container, savedInstanceState);

                var txtPassword = (EditText)view.FindViewById(Resource.Id.txtPassword);

                // The layout may lack a password field; in that case the view keeps its default
                // typeface.
                if(txtPassword != null)
                    ((TextView)txtPassword).SetTypeface(AndroidMainActivity<MainActivity, CloningPage>.GetCustomTypeface(), TypefaceStyle.Normal);
    
                return view;
            }
        }

        /// <summary>
        /// Builds a full-size horizontal row of three children, each with width 0 and weight 1.0,
        /// so the row's width is split evenly. For a 900-pixel-wide container each child gets 300
        /// pixels: an empty spacer, the progress bar, then another spacer, which centres the
        /// spinner horizontally.
        /// </summary>
        private static View ShowLoadingViewForChain(View container)
        {
            var view = new LinearLayout(container.Context);
            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            view.Orientation = Orientation.Horizontal;

            view.AddView(new View(container.Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
                {
                    Weight = 1.0f,
                    Gravity = GravityFlags.Center,
                },
            });

            view.AddView(new ProgressBar(container.Context, null, Android.Resource.Attribute.ProgressBarStyle)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
                {
                    Weight = 1.0f,
                    Gravity = GravityFlags.Center,
                },
            });

            view.AddView(new View(container.Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
                {
                    Weight = 1.0f,
                    Gravity = GravityFlags.Center,
                },
            });

            return view;
        }

        /// <summary>
        /// The wrappers built here are the only handles the controller gets to the widgets, so
        /// every control the controller needs must be passed in this call.
        /// </summary>
        protected override CloningEmailLoginController OnPageCreate(View view)
        {
            var app = App.Current;

            var txtEmail = view.FindViewById<EditText>(Resource.Id.txtEmail);
            var txtPassword = view.FindViewById<EditText>(Resource.Id.txtPassword);
            var btnSignIn = view.FindViewById<Button>(Resource.Id.btnSignIn);
            var chkRememberMe = view.FindViewById<CheckBox>(global::VALLATIA.Droid.Resource.Id.chkRememberMe);

            var activity = app.UI.Activity;

            // The first string gets a trailing space and the second is lowercased before all three
            // are handed to MySpanTextView.
            var label1 = new MySpanTextView(
                view.FindViewById<TextView>(Resource.Id.label1),
                activity.GetString(Resource.String.not_a_MyTORLAVAN_member_yet_please_register_here_HINT) + " ",
                activity.GetString(Resource.String.register_here).ToLower(),
                activity.GetString(Resource.String.not_a_MyTORLAVAN_member_yet_please_register_here)
                );

            // Unlike label1, this label passes null as its last string argument.
            var lblAttuneWarning = new MySpanTextView(
                view.FindViewById<TextView>(Resource.Id.lblAttuneWarn),
                activity.GetString(Resource.String.attune_connection) + " ",
                activity.GetString(Resource.String.contact_us),
                null
                );

            // The menu is disabled before the controller is created, so it stays off while the
            // sign-in page is showing.
            app.UI.DisableMenu();
            return new CloningEmailLoginController(App.Current, this, new MyEditText(txtEmail), new MyEditText(txtPassword), new MyButton(btnSignIn), new MyCheckBox(chkRememberMe), label1, lblAttuneWarning);
        }

        public override IServerUtilsApplication Application => App.Current;
    }
}
