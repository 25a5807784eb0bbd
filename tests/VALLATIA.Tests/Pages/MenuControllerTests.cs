using System.Linq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Controls;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Controls;
using Xunit;

namespace VALLATIA.Tests.Pages
{
    public sealed class MenuControllerTests
    {
        private static readonly ColorData Colors = new ColorData
        {
            Text = new Color { A = 255, R = 1 },
            Background = new Color { A = 255, R = 2 },
            SelectedText = new Color { A = 255, R = 3 },
            SelectedBackground = new Color { A = 255, R = 4 },
            ActiveText = new Color { A = 255, R = 5 },
            ActiveBackground = new Color { A = 255, R = 6 }
        };

        private readonly PagesApp app = new PagesApp();
        private readonly FakeControl main = new FakeControl(), device = new FakeControl(), write = new FakeControl(),
            eeprom = new FakeControl(), precoding = new FakeControl();
        private readonly MenuController<CloningPage, ILabel> menu;

        public MenuControllerTests()
        {
            menu = MenuController.Create<CloningPage, ILabel>(app.Object, page =>
                    page is CloningPage.Main ? main
                    : page is CloningPage.DeviceChoice ? device
                    : page is CloningPage.Write ? write
                    : page is CloningPage.Eeprom ? eeprom
                    : page is CloningPage.PrecodingTree ? (ILabel)precoding
                    : null,
                Colors, write, precoding, eeprom);
        }

        [Fact]
        public void TheLabelOfTheCurrentPageIsHighlighted()
        {
            menu.Navigated(new CloningPage.Main());
            Assert.Equal((255, 3, 0, 0), main.Foreground);
            Assert.Equal((255, 4, 0, 0), main.Background);
            Assert.Equal((255, 1, 0, 0), device.Foreground);

            menu.Navigated(new CloningPage.DeviceChoice());
            Assert.Equal((255, 3, 0, 0), device.Foreground);
            Assert.Equal((255, 2, 0, 0), main.Background);

            // A page without a label leaves the highlight where it is.
            menu.Navigated(new CloningPage.Settings());
            Assert.Equal((255, 4, 0, 0), device.Background);
        }

        [Fact]
        public void FeatureLabelsFollowTheConnectedTool()
        {
            // As both front ends link it where they make their UI.
            app.Object.UI.FollowPrecodingFeature(app.Serial);
            Assert.False(write.Visible.Value);
            Assert.False(precoding.Visible.Value);

            app.Serial.SetTool(new ToolInfoWithConnection(DeviceType.BI884, "10.4", ConnectionType.Usb, null, "88400000001", "hw", default(BluetoothAddress), null));
            app.Serial.SetFeatures(new[] { "RESTORE_KEY", "PRECODING" });
            Assert.True(write.Visible.Value);
            Assert.True(precoding.Visible.Value);
            app.Serial.SetFeatures(new string[0]);
            Assert.False(write.Visible.Value);
            Assert.False(precoding.Visible.Value);
        }

        [Fact]
        public void TheEepromLabelOpensTheFeaturePageUntilTheToolHasTheFeature()
        {
            eeprom.Press();
            Assert.Single(app.Urls, url => url.Contains("/feature_detail/EEPROM/"));
            Assert.Empty(app.Pages);

            app.Serial.SetTool(new ToolInfoWithConnection(DeviceType.BI884, "10.4", ConnectionType.Usb, null, "88400000001", "hw", default(BluetoothAddress), null));
            app.Serial.SetFeatures(new[] { "EEPROM" });
            eeprom.Press();
            Assert.IsType<CloningPage.Eeprom>(Wait.For(() => app.Pages.SingleOrDefault()));
        }
    }
}
