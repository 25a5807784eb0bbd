using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Duplication.States;
using VALLATIA.Portable.Controller.Pages;
using Xunit;

namespace VALLATIA.Tests.Pages
{
    public sealed class OBDControllerTests
    {
        private readonly PagesApp app = new PagesApp();
        private readonly FakeControl vinBox = new FakeControl(), writeButton = new FakeControl();
        private readonly FakeListView<string> vinList = new FakeListView<string>();
        private readonly OBDController controller;

        public OBDControllerTests()
        {
            app.CurrentPage.Value = new CloningPage.PrecodingVin(new CloningPage.PrecodingTree());
            controller = new OBDController(OBDController.Scenario.Precoding, app.Object, new FakePage(), null, null, null, null,
                new FakeControl(), vinBox, writeButton, null, vinList, null, null, null, null, null);
        }

        [Fact]
        public async Task AGoodVinIsWrittenFromThePrecodingWritePageAndKept()
        {
            vinBox.Text.Value = " wvwzzz1jzxw000001 ";
            await controller.WriteAsync();

            var page = Assert.IsType<CloningPage.PrecodingMini>(app.Pages.Single());
            Assert.Equal("WVWZZZ1JZXW000001", Assert.IsType<WriteInfo.FromVIN>(page.WriteInfo).Vin);
            Assert.IsType<CloningPage.PrecodingVin>(page.OnCancelPage);
            Assert.Equal(new[] { "WVWZZZ1JZXW000001" }, vinList.Items.Value);
            Assert.Empty(app.Messages);
        }

        [Fact]
        public async Task ABadVinIsRefusedWithItsMessage()
        {
            const string vin = "WVWZZZ1JZXW00000";
            vinBox.Text.Value = vin;
            await controller.WriteAsync();

            Assert.Empty(app.Pages);
            Assert.Contains(vin, app.Messages.Single());
            Assert.Empty(vinList.Items.Value);
        }

        [Fact]
        public void AVinUsedBeforeIsPickedFromTheList()
        {
            app.Cache["precoding_vins"] = "WVWZZZ1JZXW000001\nWVWZZZ1JZXW000002";
            var list = new FakeListView<string>();
            var box = new FakeControl();
            new OBDController(OBDController.Scenario.Vin, app.Object, new FakePage(), null, null, null, null, null, box, new FakeControl(), null, list, null, null, null, null, null);

            list.SelectedIndex.Value = 1;
            Assert.Equal("WVWZZZ1JZXW000002", box.Text.Value);
        }
    }
}
