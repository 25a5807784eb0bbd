using System.Collections.Generic;
using System.Threading.Tasks;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Reactive;
using Xunit;

namespace VALLATIA.Tests.Core
{
    public sealed class FoundationTests
    {
        [Fact]
        public async Task AFlowStopsAtTheFirstFailureAndKeepsItsCode()
        {
            var later = 0;
            AsyncFlow<int> failing = new Failed<int>("busy", ErrorCode.SerialBusy);
            var result = await (from a in 1.LiftFlow()
                                from b in failing
                                from c in Task.Run(() => ++later).LiftFlow()
                                select a + b + c);

            var failed = Assert.IsType<Failed<int>>(result);
            Assert.Equal(ErrorCode.SerialBusy, failed.Code);
            Assert.Equal(0, later);
        }

        [Fact]
        public async Task ACancelledStepCancelsTheFlow()
        {
            AsyncFlow<int> cancelled = Cancelled<int>.Init();
            var result = await (from a in 1.LiftFlow()
                                from b in cancelled
                                select a + b);

            Assert.IsType<Cancelled<int>>(result);
        }

        [Fact]
        public void APropertyNotifiesChangesButNotAnEqualValue()
        {
            var seen = new List<string>();
            var property = new ObservableProperty<string>("a");
            property.Link(seen.Add);

            property.Value = "b";
            property.Value = "b";

            Assert.Equal(new[] { "a", "b" }, seen);
        }

        [Fact]
        public void AnErrorIsLoggedWithItsLevelAndCode()
        {
            var entries = new List<LogEventArgs>();
            void Handler(object sender, LogEventArgs e) => entries.Add(e);
            Logger.Logging += Handler;
            try
            {
                Logger.E(ErrorCode.NoDevice, "no tool");
            }
            finally
            {
                Logger.Logging -= Handler;
            }

            var entry = Assert.Single(entries, e => e.Message == "no tool");
            Assert.Equal(LogLevel.Error, entry.Level);
            Assert.Equal(ErrorCode.NoDevice, entry.ErrorCode);
        }
    }
}
