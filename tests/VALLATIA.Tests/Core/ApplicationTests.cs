using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Moq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;
using Xunit;

namespace VALLATIA.Tests.Core
{
    public sealed class ApplicationTests
    {
        private sealed class Navigation : ApplicationNavigation<IApplicationUI, CloningPage>
        {
            public Navigation(IApplicationUI ui) : base(ui) { }

            public override INavigationHelper<CloningPage> Helper => CloningPageHelper.Instance;

            protected override Task<IPage> ShowAsync(CloningPage page) => Task.FromResult(new Mock<IPage>().Object);
        }

        private static Mock<IApplicationUI> UI()
        {
            var ui = new Mock<IApplicationUI>();
            ui.Setup(u => u.InvokeAsync(It.IsAny<Func<Task<IPage>>>())).Returns<Func<Task<IPage>>>(f => f());
            ui.Setup(u => u.InvokeAsync(It.IsAny<Func<Task<int>>>())).Returns<Func<Task<int>>>(f => f());
            return ui;
        }

        [Fact]
        public async Task NavigationPublishesThePageAndUnloadsThePreviousOne()
        {
            var navigation = new Navigation(UI().Object);
            var pages = new List<CloningPage>();
            var unloaded = 0;
            navigation.CurrentPage.Link(page => pages.Add(page));
            navigation.PageUnloaded += (sender, e) => unloaded++;

            var first = new CloningPage.EmailLogin();
            await navigation.NavigateToAsync(first);
            Assert.Equal(0, unloaded);
            var second = new CloningPage.ActionChoice();
            await navigation.NavigateToAsync(second);

            Assert.Equal(new CloningPage[] { null, first, second }, pages);
            Assert.Equal(1, unloaded);
        }

        [Fact]
        public void EachPageGoesBackWhereTheHelperSays()
        {
            var helper = CloningPageHelper.Instance;
            var tree = new CloningPage.PrecodingTree();

            Assert.Null(helper.GetPreviousPage(new CloningPage.EmailLogin()));
            Assert.IsType<CloningPage.EmailLogin>(helper.GetPreviousPage(new CloningPage.Registration()));
            Assert.IsType<CloningPage.EmailLogin>(helper.GetPreviousPage(new CloningPage.MissingData()));
            Assert.IsType<CloningPage.ActionChoice>(helper.GetPreviousPage(new CloningPage.DeviceChoice()));
            Assert.IsType<CloningPage.DeviceChoice>(helper.GetPreviousPage(new CloningPage.Main()));
            Assert.Same(tree, helper.GetPreviousPage(new CloningPage.PrecodingVin(tree)));
            Assert.Same(tree, helper.GetPreviousPage(new CloningPage.PrecodingMini(null, tree, false)));
            Assert.IsType<CloningPage.Main>(helper.GetPreviousPage(new CloningPage.Settings()));
        }

        [Fact]
        public void TheHeaderFollowsTheToolAndThePage()
        {
            var ui = UI();
            ui.Setup(u => u.CustomMiniName).Returns("Mini");
            var page = new ObservableProperty<CloningPage>(new CloningPage.Main());
            var navigation = new Mock<IApplicationNavigation<CloningPage>>();
            navigation.Setup(n => n.CurrentPage).Returns(page);
            navigation.Setup(n => n.CurrentView).Returns(new ObservableProperty<IPage>(null));
            var serial = new Mock<IApplicationSerial>();
            var controller = new SerialController<CloningPage>(navigation.Object, serial.Object, ui.Object);
            serial.Setup(s => s.Controller).Returns(controller);
            var application = new Mock<IApplication<CloningPage>>();
            application.Setup(a => a.UI).Returns(ui.Object);
            application.Setup(a => a.Navigation).Returns(navigation.Object);
            application.Setup(a => a.Serial).Returns(serial.Object);

            using (ApplicationOrchestration.Start(application.Object))
            {
                ui.VerifySet(u => u.DeviceLabel = "");
                controller.SetTool(new ToolInfoWithConnection(DeviceType.BI884, "1.0", ConnectionType.Usb, null, "88400000001", "hw", default, null));
                ui.VerifySet(u => u.DeviceLabel = DeviceType.BI884.ToLocalizedString());
                ui.VerifySet(u => u.BackButtonVisibility = false);

                page.Value = new CloningPage.Registration();
                ui.VerifySet(u => u.DeviceLabel = "", Times.AtLeast(2));
                ui.VerifySet(u => u.BackButtonVisibility = true);
            }
        }
    }
}
