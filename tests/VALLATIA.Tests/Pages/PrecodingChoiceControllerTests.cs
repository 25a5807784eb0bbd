using System.Linq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;
using Xunit;

namespace VALLATIA.Tests.Pages
{
    public sealed class PrecodingChoiceControllerTests
    {
        private readonly PagesApp app = new PagesApp();
        private readonly FakeControl precoding = new FakeControl(), mini = new FakeControl(), vin = new FakeControl();

        private void Open(params string[] features)
        {
            app.Serial.SetTool(new ToolInfoWithConnection(DeviceType.BI884Mini, "10.3", ConnectionType.Usb, null, "88500000002", "hw", default(BluetoothAddress), null));
            app.Serial.SetFeatures(features);
            new PrecodingChoiceController(app.Object, new FakePage(), precoding, mini, vin, true);
        }

        [Fact]
        public void ThePrecodingFeatureOffersThePrecodingModes()
        {
            Open("PRECODING");
            Assert.True(precoding.Visible.Value);
            Assert.True(mini.Visible.Value);
            Assert.False(vin.Visible.Value);

            mini.CallClick();
            var page = Assert.IsType<CloningPage.PrecodingMini>(Wait.For(() => app.Pages.SingleOrDefault()));
            Assert.Null(page.WriteInfo);
            Assert.True(page.AutoRemote);
            Assert.True(Assert.IsType<CloningPage.PrecodingChoice>(page.OnCancelPage).AutoRemote);
        }

        [Fact]
        public void WithoutTheFeatureOnlyTheVinModeOfAnObdDeviceIsOffered()
        {
            app.ObdEnabled.Value = true;
            Open("RESTORE_KEY");
            Assert.False(precoding.Visible.Value);
            Assert.False(mini.Visible.Value);
            Assert.True(vin.Visible.Value);

            vin.CallClick();
            Assert.IsType<CloningPage.PrecodingVin>(Wait.For(() => app.Pages.SingleOrDefault()));
        }
    }
}
