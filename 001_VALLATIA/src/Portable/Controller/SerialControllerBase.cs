using System;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.View;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.Controller
{
    /// <summary>
    /// Tells the user what to do while a job waits on the tool; the request text is optional.
    /// </summary>
    public delegate Unit RequestActionDelegate(UserAction action, string request = null);

    /// <summary>
    /// Owns the connected tool: its info and features, the last tool used, its battery, and the
    /// roundtrips that first make sure a tool is connected.
    /// </summary>
    public abstract class SerialController : IServerUtilsApplicationSerialController
    {
        private static readonly ObservableProperty<BatteryState?> BatteryState = new ObservableProperty<BatteryState?>(null);

        private readonly ObservableProperty<(ToolInfoWithConnection, string[])> toolInfo = new ObservableProperty<(ToolInfoWithConnection, string[])>((null, null));

        private readonly IApplicationSerial serial;

        private LedsState leds = LedsState.Off;

        protected SerialController(IApplicationSerial serial)
        {
            this.serial = serial ?? throw new ArgumentNullException(nameof(serial));
        }

        /// <summary>
        /// The battery of the connected tool, read when it is set; null with no tool.
        /// </summary>
        public static IObservable<BatteryState?> BatteryStateObservable => BatteryState;

        public ToolInfoWithConnection ToolInfo => toolInfo.Value.Item1;

        IToolInfo IServerUtilsApplicationSerialController.ToolInfo => ToolInfo;

        /// <summary>
        /// The features the server grants the connected tool; null until they are set.
        /// </summary>
        public string[] Features => toolInfo.Value.Item2;

        /// <summary>
        /// The connected tool with its features.
        /// </summary>
        public IObservable<(ToolInfoWithConnection, string[])> ToolInfoObservable => toolInfo;

        /// <summary>
        /// The last tool connected, with its features; kept when the tool goes away, cleared by
        /// <see cref="Disconnect"/>.
        /// </summary>
        public (ToolInfoWithConnection, string[]) LastUsed { get; private set; }

        public bool HasOldToolConnected => serial.HasOldToolConnected();

        /// <summary>
        /// A tool with the serial of the last one keeps its features; null forgets the tool.
        /// </summary>
        public void SetTool(ToolInfoWithConnection tool)
        {
            var features = tool != null && tool.Serial == LastUsed.Item1?.Serial ? LastUsed.Item2 : null;
            toolInfo.Value = (tool, features);
            BatteryState.Value = null;
            if (tool == null)
                return;
            LastUsed = toolInfo.Value;
            Task.Run(() => ReadBatteryAsync(tool));
        }

        public void SetFeatures(string[] features)
        {
            toolInfo.Value = (ToolInfo, features);
            if (ToolInfo != null)
                LastUsed = toolInfo.Value;
        }

        /// <summary>
        /// Closes and forgets the connected tool and resets the serial subsystem; the last tool
        /// used is kept, to reconnect to.
        /// </summary>
        public void Reset()
        {
            ToolInfo?.Connection?.Close();
            SetTool(null);
            serial.ResetSerialSubsystem();
        }

        /// <summary>
        /// Closes and forgets the connected tool and the last one used.
        /// </summary>
        public void Disconnect()
        {
            ToolInfo?.Connection?.Close();
            SetTool(null);
            LastUsed = default((ToolInfoWithConnection, string[]));
        }

        /// <summary>
        /// Makes sure a tool is connected, asking the user through controller, then sends the
        /// message to it.
        /// </summary>
        public AsyncFlow<T> RoundtripAsync<T>(RequestActionDelegate controller, IRoundtripMessage<T> message, CancellationToken token)
            where T : class, IMessage
        {
            async Task<CancellableFallible<T>> Run()
            {
                if (!await CheckConnectionAsync(controller, token))
                    return Cancelled<T>.Init();
                var connection = ToolInfo?.Connection;
                if (connection == null)
                    return new Failed<T>("No tool connected", ErrorCode.NoDevice);
                return await connection.RoundtripWithTimeoutAsync(message, token);
            }

            return Run();
        }

        /// <summary>
        /// Sets the LEDs to the state, or with no state back to the last state set.
        /// </summary>
        public AsyncFlow<Unit> UpdateLedsFlow(RequestActionDelegate controller, CancellationToken token, LedsState? state = null)
        {
            leds = state ?? leds;
            return RoundtripAsync(controller, PL.CreatePL(leds), token)
                .Select(hl => hl.Result);
        }

        /// <summary>
        /// True when a tool is connected, or was reconnected while waiting.
        /// </summary>
        public abstract Task<bool> CheckConnectionAsync(RequestActionDelegate controller, CancellationToken token);

        /// <summary>
        /// Finds the last tool used among the connected ones and reads its info.
        /// </summary>
        protected async Task<CancellableFallible<ToolInfoWithConnection>> GetSerialAsync()
        {
            var last = LastUsed.Item1;
            if (last == null)
                return new Failed<ToolInfoWithConnection>("No tool used yet", ErrorCode.NoDevice);
            var found = await serial.EnumerateForReconnect(last).FirstOrDefaultAsync();
            if (found == null)
                return new Failed<ToolInfoWithConnection>("Tool not found", ErrorCode.NoDevice);
            return await found.ToToolInfoAsync();
        }

        private async Task ReadBatteryAsync(ToolInfoWithConnection tool)
        {
            if (tool.Connection == null)
                return;
            var hb = await tool.Connection.RoundtripWithTimeoutAsync(EmptyMessage.PB, CancellationToken.None);
            if (ToolInfo == tool)
                BatteryState.Value = hb.OrDefault()?.BatteryState;
        }
    }
}
