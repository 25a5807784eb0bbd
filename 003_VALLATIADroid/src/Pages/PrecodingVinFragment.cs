/*
 * Shows the VIN precoding page, driven by an OBDController in its Vin scenario. SetupViews finds
 * the VIN list, the write button and the text box. OnAutoCreate wraps the list in a MyListView and
 * gives these controls to the controller, with every other slot null. Because OnAutoCreate reads
 * fields that SetupViews fills, it relies on SetupViews having run first. Back navigation is
 * delegated to the controller, and each start asks the serial layer about existing devices.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary;
using VALLATIA.Droid.Serial;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Serial;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using IAppX = VALLATIA.Portable.Application.ICloningApplication;
using AppX = VALLATIA.Portable.App;
using VALLATIA.Portable.Properties;

namespace VALLATIA.Droid.Pages
{
    public class PrecodingVinFragment : DroidAutoFragment<OBDController>, IHandleBack
    {
        public override string Title => Loc.Precoding_VIN;

        protected override int LayoutId => Resource.Layout.FragmentPreCodingVin;

        private ListView vinListView;
        private MyListView<string> listView;

        private MyButton vinWriteButton;
        private MyEditText vinBox;

        /// <summary>
        /// Back handling is entirely the controller's Back task.
        /// </summary>
        public Task<bool> Back() => Controller.Back();
        protected override OBDController OnAutoCreate()
        {
            listView = new MyListView<string>(vinListView, Resource.Layout.MultiLineTextView, BindVIN);
            return new OBDController(OBDController.Scenario.Vin, AppX.Current, this, null,
                       null,
                       null, null, null, vinBox, vinWriteButton, null, listView, null, null, null, null, null);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Called on every start, not only the first, with the hosting activity.
            DroidLibrary.Serial.AndroidSerialController.RequestForExisting(Activity);
        }

        protected override void SetupViews(View view)
        {
            vinListView = view.FindViewById<ListView>(Resource.Id.vin_listView);
            vinWriteButton = MyButton.FromId(view, Resource.Id.vin_writeButton);
            vinBox = MyEditText.FromId(view, Resource.Id.vin_txtBox);
        }
        public override IServerUtilsApplication Application => AppX.Current;

        /// <summary>
        /// Each VIN row shows its string. A tap selects the row by looking up the string's position
        /// in Items. With duplicate VINs, IndexOf returns the first match, so for Items
        /// ["A","B","A"] tapping the third row sets SelectedIndex to 0.
        /// </summary>
        private void BindVIN(string model, View view)
        {
            if (view is TextView textView)
                textView.Text = model;

            view.SetOnClickListener(new ClickListener(() => listView.SelectedIndex.Value = listView.Items.Value.IndexOf(model)));
        }
    }
}
