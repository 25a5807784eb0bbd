using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using VALLATIA.Droid.Controls;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Droid.Pages
{
    /// <summary>
    /// The tools found, one button a tool; a click connects it. With auto, a single tool found is
    /// connected at once; once connected the app goes on to next.
    /// </summary>
    public sealed class DeviceChoiceFragment : CrossFragment<DeviceChoiceController<DeviceChoiceFragment.DeviceController, CloningPage>>, IDeviceChoicePage<DeviceChoiceFragment.DeviceController>
    {
        private readonly bool auto;
        private readonly CloningPage next;
        private View bluetoothMessage;

        public DeviceChoiceFragment(bool auto, CloningPage next)
        {
            this.auto = auto;
            this.next = next;
        }

        public override string Title => Activity.GetString(Resource.String.title_device_choice);

        protected override int LayoutId => Resource.Layout.device_choice;

        public override IServerUtilsApplication Application => App.Current;

        public IControllerCollection<LazyToolInfo, DeviceController> DeviceList { get; private set; }

        public IControl ConnectingControl => ConnectingLabel;

        public ILabel ConnectingLabel { get; private set; }

        public IControl NoDeviceControl { get; private set; }

        /// <summary>
        /// The controller pauses the discovery itself and shows the tool being connected.
        /// </summary>
        public void BlockDiscovery()
        {
        }

        public void SetBluetoothMessageBoolVisibility(bool visible) =>
            ViewExtensions.RunOnUi(() => bluetoothMessage.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);

        protected override DeviceChoiceController<DeviceController, CloningPage> OnPageCreate(View view)
        {
            var devices = view.FindViewById<AdapterLinearLayout>(Resource.Id.device_list);
            bluetoothMessage = view.FindViewById(Resource.Id.bluetooth_message);
            DeviceList = new MyAdapterLinearLayout<LazyToolInfo, DeviceController>(devices, new MyListAdapter<LazyToolInfo, DeviceController>(view.Context, Resource.Layout.device_row));
            ConnectingLabel = MyTextView.FromId(view, Resource.Id.connecting);
            NoDeviceControl = MyTextView.FromId(view, Resource.Id.no_device);
            return new DeviceChoiceController<DeviceController, CloningPage>(App.Current, this, (tool, click) => new DeviceController(tool, click), auto, next);
        }

        /// <summary>
        /// A tool's button: its model and serial, bold while highlighted.
        /// </summary>
        public sealed class DeviceController : HighlightableClickController<LazyToolInfo>, IControllerForModel<LazyToolInfo, View>
        {
            public DeviceController(LazyToolInfo tool, Func<Task> click) : base(tool, click)
            {
            }

            public AsyncFlow<Unit> BindAsync(View view)
            {
                var button = (Button)view;
                button.Text = App.Current.UI.CustomMiniName(Model.DeviceType) + " " + Model.Serial;
                button.SetTypeface(null, Highlighted ? TypefaceStyle.Bold : TypefaceStyle.Normal);
                button.SetOnClickListener(new ClickListener(() => Click()));
                return default(Unit);
            }
        }
    }
}
