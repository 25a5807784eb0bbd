using System;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Cloning.Controller.ToolUpdate.States;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.Properties;
#if !SERVER
using VALLATIA.Portable.Extensions;
#endif

namespace VALLATIA.Cloning.Controller.ToolUpdate
{
    public sealed class UpdateController
    {
        public UpdateController(ToolInfo tool, IApplication application)
        {
            Tool = tool;
            Application = application;
        }

        public event EventHandler Failure;
        public event EventHandler<StatusUpdateEventArgs> StatusUpdate;

        public IApplication Application { get; }
        public ToolInfo Tool { get; set; }

        public Task AskReconnect(DeviceType deviceType, string serial)
        {
            Logger.I(LogTag.DeviceUpdate, "Asking for reconnection");
            return Application.UI.MessageAsync(string.Format(Loc.Reconnect__0__1_, Application.UI.CustomMiniName(deviceType), serial));
        }

        public async Task FailAsync(ErrorCode code, string format = null)
        {
            await Logger.E(LogTag.DeviceUpdate, code, format);
            Failure?.Invoke(this, EventArgs.Empty);
        }

        public async Task UpdateAsync(CancellationToken token)
        {
            IUpdateState state = InitialState.Instance;
            while (state != null)
            {
                Logger.D(LogTag.DeviceUpdate, $"UpdateState: {state.GetType()}");
                var result = await state.RunAsync(this, token);
                state = await result.Case<Task<IUpdateState>>(
                    async (e, c) => {
                        await Logger.E(LogTag.DeviceUpdate, c, e);
                        return null;
                    },
                    Task.FromResult
                );
            }
        }

        public void UpdateStatus(UpdateStatus status, double? maybePercent = null)
        {
            double percent = maybePercent ?? (double)status;
            Logger.I(LogTag.DeviceUpdate, $"Update status: {status} {percent}");
            StatusUpdate?.Invoke(this, new StatusUpdateEventArgs(status, percent));
        }
    }
}
