/*
 * Backs the settings page with a progress bar, a status label and a device-list button. The
 * constructor creates a SettingsController bound to the app and this page. SetupViews finds and
 * wraps the three widgets. OnAutoCreate, which reads the button field SetupViews assigns, hooks
 * the button to navigate to the device-choice page. Firmware installs are forwarded to the
 * controller. Several page members return fixed values instead of reading any view.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Old;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Application;

namespace VALLATIA.Droid.Pages
{
    public sealed class SettingsFragment : DroidAutoFragment<Portable.ADT.Unit>, ISettingsPage
    {
        /// <summary>
        /// The controller is created once in the constructor, before any view exists.
        /// </summary>
        private readonly VALLATIA.Portable.Controller.Pages.SettingsController controller;
        private FlatProgressBar updateProgress = null;
        private TextView updateStatus = null;
        private Button deviceListButton = null;

        public SettingsFragment()
        {
            this.controller = new VALLATIA.Portable.Controller.Pages.SettingsController(VALLATIA.Portable.App.Current, this);
        }

        /// <summary>
        /// This always reports false.
        /// </summary>
        public bool Closing { get { return false; } }
        /// <summary>
        /// Both install-button properties return null, so this page exposes neither button to
        /// callers.
        /// </summary>
        public IControl InstallFirmwareUpdatesButton { get { return null; } }
        public IControl InstallSoftwareUpdatesButton { get { return null; } }
        public override string Title { get { return Portable.Properties.Loc.Settings; } }
        /// <summary>
        /// A logo resource id is returned only when IsLaunchedByOther reports true.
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

        public bool Updating { set { } }

        /// <summary>
        /// Because of params, callers may pass any number of tools; passing none forwards an empty
        /// array.
        /// </summary>
        public Task InstallFirmwareUpdates(params ToolInfoWithConnection[] tools)
        {
            return this.controller.InstallFirmwareUpdatesAsync(tools);
        }

        protected override Portable.ADT.Unit OnAutoCreate()
        {
            // The navigation call goes through LogExtensions.SafeWrapAsync before being attached
            // as the click handler. false is passed to DeviceChoice.
            this.deviceListButton.Click += LogExtensions.SafeWrapAsync(() => App.Current.Navigation.NavigateToAsync(new CloningPage.DeviceChoice(false)));

            // The page keeps no created state, so it returns the default Unit.
            return default(Portable.ADT.Unit);
        }

        protected override int LayoutId { get { return Resource.Layout.settings; } }
        public IProgressBar UpdateProgress { get; private set; }
        public ILabel UpdateStatus { get; private set; }
        public IButton DeviceListButton { get; private set; }

        /// <summary>
        /// Each widget is found by id and then wrapped. The progress bar is found as a
        /// FlatProgressBar and wrapped in MyFlatProgressBar.
        /// </summary>
        protected override void SetupViews(View view)
        {
            this.updateProgress = view.FindViewById<global::VALLATIA.DroidLibrary.Controls.FlatProgressBar>(Resource.Id.updateProgress);
            UpdateProgress = new global::VALLATIA.Droid.Controls.My.MyFlatProgressBar(this.updateProgress);
            this.updateStatus = view.FindViewById<TextView>(Resource.Id.updateStatus);
            UpdateStatus = new MyTextView(this.updateStatus);
            this.deviceListButton = view.FindViewById<Button>(Resource.Id.deviceListButton);
            DeviceListButton = new MyButton(this.deviceListButton);
        }

        /// <summary>
        /// Each of the three dictionaries is rebuilt on every read and holds one wrapper, keyed by
        /// its layout id name.
        /// </summary>
        public IReadOnlyDictionary<string, IProgressBar> ProgressBarList =>
            new Dictionary<string, IProgressBar>
            {
                {"updateProgress", UpdateProgress},
            };

        public IReadOnlyDictionary<string, ILabel> LabelList =>
            new Dictionary<string, ILabel>
            {
                {"updateStatus", UpdateStatus},
            };

        public IReadOnlyDictionary<string, IButton> ButtonList =>
            new Dictionary<string, IButton>
            {
                {"deviceListButton", DeviceListButton},
            };
    }
}
