using System.Linq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Pages;
using Xunit;

namespace VALLATIA.Tests.Pages
{
    /// <summary>
    /// The page shows the buttons whose condition holds (tool, PRECODING feature, OBD device); the
    /// controller goes on by itself where one action is the obvious one, else waits for a click.
    /// </summary>
    public sealed class ActionChoiceControllerTests
    {
        private readonly PagesApp app = new PagesApp();
        private readonly FakeControl backup = new FakeControl(), precoding = new FakeControl(), obd = new FakeControl();

        private ActionChoiceController Open(bool tool, bool precodingFeature, bool obdDevice, CloningPage next = null) =>
            new ActionChoiceController(app.Object, new FakePage(), backup, precoding, obd, tool, precodingFeature, obdDevice, next);

        [Fact]
        public void AConnectedToolGoesStraightToCloning()
        {
            Open(true, true, true);
            Assert.IsType<CloningPage.Main>(app.Pages.Single());
        }

        [Fact]
        public void OnlyAnObdDeviceGoesStraightToObd()
        {
            Open(false, false, true);
            Assert.IsType<CloningPage.OBD>(app.Pages.Single());
        }

        [Fact]
        public void PrecodingAndObdWaitForTheUsersChoice()
        {
            Open(false, true, true);
            Assert.Empty(app.Pages);

            precoding.CallClick();
            Assert.IsType<CloningPage.PrecodingTree>(Wait.For(() => app.Pages.SingleOrDefault()));
        }

        [Fact]
        public void ARequestedPageIsReachedThroughTheDeviceChoiceOnlyWhenItsActionIsAllowed()
        {
            Open(false, true, false, new CloningPage.PrecodingTree());
            var choice = Assert.IsType<CloningPage.DeviceChoice>(app.Pages.Single());
            Assert.IsType<CloningPage.PrecodingTree>(choice.Next);

            app.Pages.Clear();
            Open(false, false, true, new CloningPage.Main());
            Assert.IsType<CloningPage.OBD>(app.Pages.Single());
        }

        [Fact]
        public void NoActionAtAllLeadsToTheDeviceChoice()
        {
            Open(false, false, false);
            Assert.False(Assert.IsType<CloningPage.DeviceChoice>(app.Pages.Single()).Auto);
        }
    }
}
