using System;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Update.States.Firmware;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.Properties;
#if !SERVER
using VALLATIA.Portable.Extensions;
#endif

namespace VALLATIA.Portable.Controller.Update
{
    /// <summary>
    /// Runs the firmware update of one tool: request, download, acknowledgment and copy to the
    /// tool, one state after the other.
    /// </summary>
    public sealed class FirmwareUpdateController : IServerUtils, IHasCancellationToken
    {
        public FirmwareUpdateController(ToolInfoWithConnection tool, IApplication application)
        {
            Tool = tool;
            Application = application;
        }

        public event EventHandler Failure;
        public event EventHandler<StepUpdateEventArgs> StatusUpdate;

        public IApplication Application { get; }
        public ToolInfoWithConnection Tool { get; set; }

        IServerUtilsApplication IServerUtils.Application => Application;

        public CancellationToken CancellationToken => CancellationToken.None;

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

        /// <summary>
        /// A failed state ends the update through <see cref="FailAsync"/>; a cancelled one ends it
        /// quietly.
        /// </summary>
        public async Task UpdateAsync()
        {
            IState state = new CreateRequestState(this, ServerUtils.CreateJSONMessage(this, null, null, Tool).ToString());
            while (state != null)
            {
                Logger.D(LogTag.DeviceUpdate, $"UpdateState: {state.GetType()}");
                var result = await state.RunFlow();
                switch (result)
                {
                    case Success<IState> next:
                        state = next.Value;
                        break;
                    case Failed<IState> failed:
                        await FailAsync(failed.Code ?? ErrorCode.Custom, failed.Error);
                        state = null;
                        break;
                    default:
                        state = null;
                        break;
                }
            }
        }

        public void UpdateStep(UpdateStep status, double? maybePercent = null)
        {
            double percent = maybePercent ?? (double)status;
            Logger.I(LogTag.DeviceUpdate, $"Update status: {status} {percent}");
            StatusUpdate?.Invoke(this, new StepUpdateEventArgs(status, percent));
        }
    }
}
