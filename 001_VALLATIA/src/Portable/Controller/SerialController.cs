using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.Properties;
using System;
using System.Threading;
using System.Threading.Tasks;
using ToolInfo = VALLATIA.Portable.Model.ToolInfoWithConnection;

namespace VALLATIA.Portable.Controller
{
    public class SerialController<TN> : SerialController where TN : class
    {
        private readonly IApplicationNavigation<TN> applicationNavigation;
        private readonly IApplicationUI applicationUI;

        public SerialController(IApplicationNavigation<TN> applicationNavigation, IApplicationSerial serial, IApplicationUI applicationUI)
            : base(serial)
        {
            this.applicationNavigation = applicationNavigation;
            this.applicationUI = applicationUI;
        }

        public override async Task<bool> CheckConnectionAsync(RequestActionDelegate controller, CancellationToken token)
        {
            if (ToolInfo != null)
            {
                return true; // Everything is fine
            }
            Logger.I(LogTag.Serial, "Waiting for serial port");
            if (HasOldToolConnected)
            {
                controller(UserAction.UpdateTool);
            }
            else
            {
                ToolInfo lastTool = LastUsed.Item1;
                if (lastTool == null)
                {
                    TN page = applicationNavigation.Helper.GetPreviousPage(applicationNavigation.Helper.Main);
                    if (page != null)
                    {
                        await applicationNavigation.NavigateToAsync(page);
                    }
                    return false;
                }
                else
                {
                    controller(UserAction.ConnectCloningTool,
                        string.Format(Loc.Reconnect__0__1_, applicationUI.CustomMiniName(lastTool.Type), lastTool.Serial));
                }
            }
            await Task.Delay(500, token);
            if (await SerialTimeoutExtensions.TimeoutAsync<ToolInfo>(_ => GetSerialAsync(), 10000, token) is Success<ToolInfo> success)
            {
                SetTool((ToolInfo)success);
                return await UpdateLedsFlow(controller, token) is Success<VALLATIA.Portable.ADT.Unit>;
            }
            return false;
        }
    }
}
