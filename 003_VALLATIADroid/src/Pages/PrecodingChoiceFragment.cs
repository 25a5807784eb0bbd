/*
 * Shows the precoding choice page. OnPageCreate looks up three buttons (precoding manager, Mavic
 * Mini precoding and the device background logo) and passes them, with the autoRemote flag from
 * the constructor, to a PrecodingChoiceController, which becomes the page's controller in
 * CrossFragment. Application returns App.Current, the same instance handed to the controller.
 */
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Pages;
using IAppX = VALLATIA.Portable.Application.ICloningApplication;
using AppX = VALLATIA.Portable.App;
using VALLATIA.Portable.Application.ServerUtils;
using Android.Views;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Droid.Pages
{ 
    public sealed class PrecodingChoiceFragment : CrossFragment<PrecodingChoiceController>
    {
        /// <summary>
        /// Set only through the constructor and used only to forward to the controller.
        /// </summary>
        private readonly bool AutoRemote;

        public override string Title => Loc.Precoding_Menu;

        protected override int LayoutId => Resource.Layout.FragmentPreCodingChoice;

        public PrecodingChoiceFragment(bool autoRemote)
        {
            AutoRemote = autoRemote;
        }
        protected override PrecodingChoiceController OnPageCreate(View view)
        {
            var settingsGetPrecodingRegistrationButton = MyButton.FromId(view, Resource.Id.precoding_manager);
            var settingsPrecodingMavicButton = MyButton.FromId(view, Resource.Id.precoding_mavicmini);
            var logoBt = MyButton.FromId(view, Resource.Id.device_background);
            return new PrecodingChoiceController(AppX.Current, this, settingsGetPrecodingRegistrationButton,
                   settingsPrecodingMavicButton, logoBt, AutoRemote);
        }

        public override IServerUtilsApplication Application => AppX.Current;
    }
}
