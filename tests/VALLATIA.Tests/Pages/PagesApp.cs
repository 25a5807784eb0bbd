using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Moq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Tests.Pages
{
    /// <summary>
    /// The application around a page controller: navigation records the pages it goes to, the UI
    /// runs its calls at once and records messages and opened addresses, persistence keeps its
    /// cache in memory; the tool side is the real SerialController.
    /// </summary>
    internal sealed class PagesApp
    {
        private delegate bool TryRetrieve(string key, out string value);

        public PagesApp(string token = null)
        {
            var persistence = new Mock<IApplicationPersistence> { DefaultValue = DefaultValue.Mock };
            persistence.Setup(p => p.RetrieveRawToken()).Returns(token);
            persistence.Setup(p => p.StoreCache(It.IsAny<string>(), It.IsAny<string>())).Callback<string, string>((k, v) => Cache[k] = v);
            persistence.Setup(p => p.TryRetrieveCache(It.IsAny<string>(), out It.Ref<string>.IsAny))
                .Returns(new TryRetrieve((string key, out string value) => Cache.TryGetValue(key, out value)));
            Persistence = persistence;

            var ui = new Mock<IApplicationUI> { DefaultValue = DefaultValue.Mock };
            ui.Setup(u => u.Invoke(It.IsAny<Func<It.IsAnyType>>())).Returns(new InvocationFunc(i => ((Delegate)i.Arguments[0]).DynamicInvoke()));
            ui.Setup(u => u.InvokeAsync(It.IsAny<Func<Task<int>>>())).Returns<Func<Task<int>>>(f => f());
            ui.Setup(u => u.AskAsync(It.IsAny<string>(), It.IsAny<Question>())).ReturnsAsync(true);
            ui.Setup(u => u.MessageAsync(It.IsAny<string>())).Callback<string>(Messages.Add).Returns(Task.FromResult(0));
            ui.Setup(u => u.OpenUrl(It.IsAny<string>())).Callback<string>(Urls.Add);
            ui.Setup(u => u.IsPrecodingEnabled()).Returns(PrecodingEnabled);
            ui.Setup(u => u.IsOBDEnabled()).Returns(ObdEnabled);

            var navigation = new Mock<IApplicationNavigation<CloningPage>> { DefaultValue = DefaultValue.Mock };
            navigation.Setup(n => n.Helper).Returns(CloningPageHelper.Instance);
            navigation.Setup(n => n.CurrentPage).Returns(CurrentPage);
            navigation.Setup(n => n.NavigateToAsync(It.IsAny<CloningPage>())).Callback<CloningPage>(page =>
            {
                Pages.Add(page);
                CurrentPage.Value = page;
            }).ReturnsAsync((IPage)null);

            var serial = SerialMock = new Mock<IApplicationSerial> { DefaultValue = DefaultValue.Mock };
            Serial = new SerialController<CloningPage>(navigation.Object, serial.Object, ui.Object);
            serial.Setup(s => s.Controller).Returns(Serial);
            serial.As<IServerUtilsApplicationSerial>().Setup(s => s.Controller).Returns(Serial);

            var application = new Mock<ICloningApplication> { DefaultValue = DefaultValue.Mock };
            application.Setup(a => a.Persistence).Returns(persistence.Object);
            application.As<IServerUtilsApplication>().Setup(a => a.Persistence).Returns(persistence.Object);
            application.Setup(a => a.UI).Returns(ui.Object);
            application.As<IServerUtilsApplication>().Setup(a => a.UI).Returns(ui.Object);
            application.Setup(a => a.Serial).Returns(serial.Object);
            application.As<IServerUtilsApplication>().Setup(a => a.Serial).Returns(serial.Object);
            application.Setup(a => a.Navigation).Returns(navigation.Object);
            Object = application.Object;
        }

        public ICloningApplication Object { get; }

        public SerialController Serial { get; }

        public Mock<IApplicationSerial> SerialMock { get; }

        public Mock<IApplicationPersistence> Persistence { get; }

        public Dictionary<string, string> Cache { get; } = new Dictionary<string, string>();

        public List<CloningPage> Pages { get; } = new List<CloningPage>();

        public ObservableProperty<CloningPage> CurrentPage { get; } = new ObservableProperty<CloningPage>(null);

        public List<string> Messages { get; } = new List<string>();

        public List<string> Urls { get; } = new List<string>();

        public ObservableProperty<bool> PrecodingEnabled { get; } = new ObservableProperty<bool>(false);

        public ObservableProperty<bool> ObdEnabled { get; } = new ObservableProperty<bool>(false);
    }
}
