using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;
using Xunit;

namespace VALLATIA.Tests.Pages
{
    /// <summary>
    /// The write page against the device stand-in: the key on the tool is read as the original,
    /// then the test puts a blank on the tool, as the user would.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public sealed class WriteControllerTests : IDisposable
    {
        private static readonly string InsertBlank = UserAction.InsertTransponders().ToLocalizedString();
        private static readonly byte[] Original = { (byte)KeyType.TemicRF40NoLIWNoPMC, 1, 2, 3, 4, 5 };
        private static readonly byte[] Blank = { (byte)KeyType.TemicRF40NoLIWNoPMC, 0, 0, 0, 0, 0 };
        private readonly WritePage page = new WritePage();
        private DeviceStandIn device;
        private ServerStandIn server;

        public void Dispose()
        {
            device?.Dispose();
            server?.Dispose();
        }

        [Fact]
        public void TheOriginalIsCheckedTheBlankValidatedAndWritten()
        {
            // An HC tool works the write code out itself.
            Open(DeviceType.BI884HC);
            Assert.True(page.WaitFor(InsertBlank));

            device.Key = Blank;

            Assert.True(page.WaitFor(Loc.Key_copy_completed));
            Assert.Equal(Original, device.Key);
        }

        [Fact]
        public void AValidationFailureStopsBeforeWriting()
        {
            // A tool that needs the server's write code; the application has no token, so the
            // server refuses to make it.
            server = new ServerStandIn();
            Open(DeviceType.BI884);
            Assert.True(page.WaitFor(InsertBlank));

            device.Key = Blank;

            // The flow ends with the server's error in place of a step.
            var steps = new[] { InsertBlank, Loc.Step_Writing_PleaseTouch, Loc.Step_Writing_RequestServerCode, Loc.Step_Writing_GenerateWriteCode };
            Assert.NotNull(Wait.For(() =>
            {
                lock (page.Shown)
                    return page.Shown.Contains(Loc.Step_Writing_RequestServerCode) && !steps.Contains(page.Shown.Last()) ? page : null;
            }));
            Assert.NotEqual(Loc.Key_copy_completed, page.Shown.Last());
            Assert.DoesNotContain(Loc.Please__do_not_remove_the_key, page.Shown);
            Assert.Equal(Blank, device.Key);
        }

        private void Open(DeviceType type)
        {
            device = new DeviceStandIn(type, "10.4") { Key = Original };
            var app = new PagesApp();
            app.Serial.SetTool(device.Tool());
            new WriteController(app.Object, page);
            page.Load();
        }

        private sealed class WritePage : FakePage, IWritePage
        {
            private readonly FakeControl status = new FakeControl();

            public WritePage() => status.Text.Link(text =>
            {
                if (text != null)
                    lock (Shown)
                        Shown.Add(text);
            });

            public List<string> Shown { get; } = new List<string>();

            /// <summary>
            /// True once the status has shown the text; false after five seconds.
            /// </summary>
            public bool WaitFor(string text) => Wait.For(() =>
            {
                lock (Shown)
                    return Shown.Contains(text) ? Shown : null;
            }) != null;

            public ILabel Status => status;
        }
    }
}
