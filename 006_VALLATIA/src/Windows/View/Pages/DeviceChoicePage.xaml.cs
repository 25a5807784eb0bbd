using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Windows.View.Controls;
using VALLATIA.Windows.View.Controls.Wrappers;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The tools found on USB and Bluetooth, one button each; a click connects the tool.
    /// </summary>
    public sealed partial class DeviceChoicePage : CrossPage, IDeviceChoicePage<HighlightableClickController<LazyToolInfo>>
    {
        public DeviceChoicePage(bool auto, CloningPage next)
        {
            InitializeComponent();
            DeviceList = new DeviceGrid(deviceGrid);
            ConnectingControl = connecting.Wrap();
            ConnectingLabel = connectingLabel.Wrap();
            NoDeviceControl = noDevice.Wrap();
            Controller = new DeviceChoiceController<HighlightableClickController<LazyToolInfo>, CloningPage>(Portable.App.Current, this,
                (tool, click) => new HighlightableClickController<LazyToolInfo>(tool, click), auto, next);
        }

        public DeviceChoiceController<HighlightableClickController<LazyToolInfo>, CloningPage> Controller { get; }

        public IControllerCollection<LazyToolInfo, HighlightableClickController<LazyToolInfo>> DeviceList { get; }

        public IControl ConnectingControl { get; }

        public ILabel ConnectingLabel { get; }

        public IControl NoDeviceControl { get; }

        /// <summary>
        /// While connecting, the list takes no more clicks.
        /// </summary>
        public void BlockDiscovery() => deviceGrid.IsEnabled = false;

        public void SetBluetoothMessageBoolVisibility(bool visible) =>
            bluetoothMessage.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// One row with one button per tool; the highlighted tool's button is shown bold.
        /// </summary>
        private sealed class DeviceGrid : GridListViewWrapper<LazyToolInfo, DeviceGrid.Row>
        {
            public DeviceGrid(Grid grid) : base(grid, 1)
            {
            }

            protected override void Bind(HighlightableClickController<LazyToolInfo> controller, Row view)
            {
                view.Controller = controller;
                view.Button.Content = Portable.App.Current.UI.CustomMiniName(controller.Model.DeviceType) + " " + controller.Model.Serial;
                view.Button.FontWeight = controller.Highlighted ? FontWeights.Bold : FontWeights.Normal;
            }

            protected override Row CreateView(int i, HighlightableClickController<LazyToolInfo> controller)
            {
                var row = new Row();
                Grid.SetRow(row.Button, i);
                Control.Children.Add(row.Button);
                return row;
            }

            public sealed class Row : IItem
            {
                public Row()
                {
                    Button.Click += async (sender, e) => await Controller.Click();
                }

                public Button Button { get; } = new Button { Margin = new Thickness(4) };

                public HighlightableClickController<LazyToolInfo> Controller { get; set; }

                public void Remove(Panel control) => control.Children.Remove(Button);
            }
        }
    }
}
