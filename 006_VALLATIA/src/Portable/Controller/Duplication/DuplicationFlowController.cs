using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.View;

namespace VALLATIA.Portable.Controller.Duplication
{
    /// <summary>
    /// Runs the writing states against the connected tool: the keys are read with P1 until the one
    /// waited for is on the tool, the steps and the user's actions are reported by events.
    /// </summary>
    public sealed class DuplicationFlowController : ControllerBase, IDuplicationFlowController
    {
        /// <summary>
        /// Milliseconds between two reads of the key while waiting for one.
        /// </summary>
        private const int KeyPollInterval = 300;

        public DuplicationFlowController(IApplication application) : base(application)
        {
        }

        public event EventHandler<UserActionEventArgs> ActionRequested;

        public event EventHandler<DuplicationStep> StepChanged;

        public ToolInfoWithConnection ToolInfo => Application.Serial.Controller.ToolInfo;

        public bool IsCrackLocal => ToolInfo?.Type.IsCrackLocal == true;

        public bool ChangeStep(DuplicationStep step)
        {
            Logger.D(LogTag.Duplication, $"Step: {step}");
            StepChanged?.Invoke(this, step);
            return true;
        }

        public Unit RequestAction(UserAction action, string request = null)
        {
            ActionRequested?.Invoke(this, new UserActionEventArgs(action, request));
            return Unit.Instance;
        }

        /// <summary>
        /// Runs the states from the first one until one gives no next state (success) or fails or
        /// is cancelled (that outcome).
        /// </summary>
        public async Task<CancellableFallible<Unit>> RunAsync(IState initial)
        {
            var state = initial;
            while (state != null)
            {
                Logger.D(LogTag.Duplication, $"State: {state.GetType().Name}");
                switch (await state.RunFlow())
                {
                    case Success<IState> next:
                        state = next.Value;
                        break;
                    case NonSuccess<IState> stopped:
                        return stopped.Cast<Unit>();
                }
            }
            return Unit.Instance;
        }

        public AsyncFlow<Unit> UpdateLedsAsync(LedsState state) =>
            Application.Serial.Controller.UpdateLedsFlow(RequestAction, CancellationToken, state);

        /// <summary>
        /// Waits until a key is on the tool and gives it: the original of a write.
        /// </summary>
        public AsyncFlow<Model.Key.Key> ReadOriginalAsync() =>
            WaitKeyAsync(UserAction.InsertOriginal, key => true);

        public AsyncFlow<Model.Key.Key> WaitOriginalAsync(Model.Key.Key original) =>
            WaitKeyAsync(UserAction.InsertOriginal, key => SameKey(key, original));

        public AsyncFlow<Model.Key.Key> WaitTargetAsync(Model.Key.Key original, bool acceptOriginal = false, bool originalAway = false) =>
            WaitKeyAsync(UserAction.InsertTransponders(), key => acceptOriginal || originalAway || !SameKey(key, original));

        public AsyncFlow<T> RoundtripAsync<T>(IRoundtripMessage<T> message) where T : class, IMessage =>
            Application.Serial.Controller.RoundtripAsync(RequestAction, message, CancellationToken);

        public AsyncFlow<T> RoundtripResultAsync<T>(IRoundtripMessage<T> message) where T : class, IResultMessage =>
            RoundtripAsync(message).SelectMany(reply => (AsyncFlow<Unit>)reply.Result, (reply, _) => reply);

        /// <summary>
        /// Posts the tool's frame (hex) and the keys to crack_service, command write_code; the
        /// answer's "message" is the frame (hex) to send to the tool.
        /// </summary>
        public AsyncFlow<T> ServerRoundtripResultAsync<T>(IMessage toolReply, CrackKeyData keys) where T : class, IMessage
        {
            var message = this.CreateJSONMessage("write_code");
            message["tool_reply"] = toolReply.RawEscaped.ToArray().ToHexStringSpaceless();
            message["keys"] = JToken.FromObject(keys);
            return this.PostJSONRoundtripAsync("crack_service", message)
                       .Select(json => MessageFactory.FromEscapedData(((string)json["message"]).FromHexString().IsEscaped()))
                       .Select(reply => reply.SelectTyped<T>());
        }

        private static bool SameKey(Model.Key.Key key, Model.Key.Key other) =>
            other != null && key.H1.Payload.SequenceEqual(other.H1.Payload);

        /// <summary>
        /// Reads the key until one is on the tool that the filter accepts; the user is asked for
        /// the action once. No key on the tool reads as an invalid key type or a missing key.
        /// </summary>
        private AsyncFlow<Model.Key.Key> WaitKeyAsync(UserAction action, Func<Model.Key.Key, bool> accept)
        {
            async Task<CancellableFallible<Model.Key.Key>> Wait()
            {
                var requested = false;
                while (true)
                {
                    switch (await RoundtripAsync(new P1(AntennaType.Both)))
                    {
                        case Success<H1> read when read.Value.KeyType != KeyType.Invalid && accept(new Model.Key.Key(read.Value)):
                            return new Model.Key.Key(read.Value);
                        case Failed<H1> failed when failed.Code != ErrorCode.SerialMissingKey:
                            return failed.Cast<Model.Key.Key>();
                        case Cancelled<H1> cancelled:
                            return cancelled.Cast<Model.Key.Key>();
                    }

                    if (!requested)
                        RequestAction(action);
                    requested = true;
                    try
                    {
                        await Task.Delay(KeyPollInterval, CancellationToken);
                    }
                    catch (TaskCanceledException)
                    {
                        return Cancelled<Model.Key.Key>.Init();
                    }
                }
            }

            return Wait();
        }
    }
}
