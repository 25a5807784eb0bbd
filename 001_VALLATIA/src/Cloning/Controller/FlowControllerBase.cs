using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.Shared.Extensions;
using VALLATIA.Portable.Properties;
#if !SERVER
using VALLATIA.Portable.Extensions;
#endif
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using VALLATIA.Portable.ADT.Fallible;

namespace VALLATIA.Cloning.Controller
{
    public abstract class FlowControllerBase<TN> : SharedControllerBase, IFlowControllerBase
        where TN : struct, INavigationPage
    {
        private readonly AsyncQueue<EndChoice> completed = new AsyncQueue<EndChoice>();
        private DateTime lastManualReset = DateTime.Now;

        public enum EndChoice
        {
            NewKey,
            NewCopy
        }

        protected readonly IApplication<TN> Application;

        protected FlowControllerBase(string authenticationToken, IApplication<TN> application) : base(application)
        {
            AuthenticationToken = authenticationToken ?? throw new ArgumentNullException(nameof(authenticationToken));
            Application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public string AuthenticationToken { get; }

        public Client Client => Application.Http.GetClient();

        public void MakeEndChoice(EndChoice endChoice)
        {
            lock (completed)
            {
                if ((DateTime.Now - lastManualReset).TotalSeconds < 3)
                {
                    Logger.G("Not unlocking");
                    return;
                }

                Logger.G("Unlocking");
                lastManualReset = DateTime.Now;
                completed.Enqueue(endChoice);
            }
        }

        public AsyncFlow<JToken> ReceiveJSONAsync(Stream stream) => stream.ReceiveJSONAsync(Token, OnQueued);

        public async Task<EndChoice> WaitEndChoiceAsync()
        {
            Task<EndChoice> t;
            lock (completed)
                t = completed.DequeueAsync();
            Logger.G("Waiting end choice");
            var result = (await t).Trace(LogTag.Other, "Reset done");
            return result;
        }

        protected async Task RunAsync<TS, TC>(TS initialState, TC controller, TS startState = null)
            where TS : class, IState<TS, TC>
            where TC : ISharedControllerBase
        {
            var state = (startState ?? initialState);
            while (!(state is null))
            {
                Exception exception = null;

                try
                {
                    try
                    {
                        var maybeState = await state.RunFlow(controller)
                            .Select(
                                Task.FromResult,
                                (error, code) => HandleErrorsAsync(error, code, state, initialState),
                                () => Task.FromResult(initialState),
                                async () => {
                                    await Application.LogoutAsync();
                                    return null;
                                });
                        state = maybeState;
                    }
                    catch (AggregateException aggregateEx)
                    {
                        if (aggregateEx.InnerExceptions != null
                            && aggregateEx.InnerExceptions.Count == 1
                            && aggregateEx.InnerException != null)
                        {
                            throw aggregateEx.InnerException;
                        }

                        throw;
                    }
                }
                catch (TaskCanceledException)
                {
                    // User reset while in await
                }
                catch (OperationCanceledException)
                {
                    // CancellationToken.ThrowIfCancellationRequested
                }
                catch (FailureException terminated) when (terminated.Code == ErrorCode.Terminate)
                {
                    break;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }

                if (exception != null)
                {
                    await LogExtensions.HandleExceptionAsync(LogTag.Duplication, exception, e => e, () => Enumerable.Empty<string>(), Client, Serial.ToolInfo, true);
                    await Task.Delay(1000, Token);
                }

                if (Token.IsCancellationRequested)
                {
                    if (Stopped)
                        break;

                    state = initialState;
                    ResetCancellation();

                    exception = null;
                }

            }
        }

        private async Task<TS> HandleErrorsAsync<TS>(string error, ErrorCode? code, TS oldState, TS initialState) where TS : class
        {
            switch (code)
            {
                case ErrorCode.SerialIncompleteSniffData:
                    await Serial.WaitKeyRemoveFlow(RequestAction, null, Portable.View.UserAction.RemoveAndResniff, Token);
                    return initialState;
                case ErrorCode.SerialMismatchedOriginal:
                    await Serial.WaitOriginalOnMismatchAsync(RequestAction, Token);
                    return oldState;
                case ErrorCode.Terminate:
                    return default(TS);
                case ErrorCode.TokenInvalidOrExpired:
                    await Application.ReauthenticateAsync();
                    return default(TS);
                case ErrorCode.SerialNack:
                case ErrorCode.SerialTooManyWrites:
                case ErrorCode.SerialCrackError:
                case ErrorCode.SerialWriteError:
                case ErrorCode.ServerNack:
                    await Logger.E(LogTag.Duplication, code, error);
                    return initialState;
                case ErrorCode.SerialDetached:
                    {
                        if (!String.IsNullOrWhiteSpace(error))
                            Logger.D(LogTag.Duplication, $"{code.Value}: {error}");
                        var connected = await Serial.CheckConnectionAsync(RequestAction, Token);
                        if (!connected)
                        {
                            var respond1 = await Application.UI.AskAsync(Loc.Cannot_connect_to_the_cloning_tool, Question.RetryAbort);
                            if (respond1)
                                return oldState;
                            return initialState;
                        }
                        else
                        {
                            return oldState;
                        }
                    }
                case ErrorCode.SerialMissingKey:
                    if (!String.IsNullOrWhiteSpace(error))
                        Logger.D(LogTag.Duplication, $"{code.Value}: {error}");
                    return oldState;
                default:
                    if (error == Loc.CRACK_TOOL_NOT_USER_LINKED
                        || error == Loc.CRACK_TOOL_NOT_FOUND
                        || error == Loc.CRACK_TOOL_NOT_MEGAMOS_ENABLED
                        || error == Loc.CRACK_TOOL_NOT_MEGAMOS_56_ENABLED
                        || error == Loc.CRACK_TOOL_NOT_MEGAMOS_96_ENABLED)
                    {
                        await Logger.E(LogTag.Duplication, code, error);
                        return initialState;
                    }
                    if (code.HasValue)
                    {
                        if (!String.IsNullOrWhiteSpace(error))
                            Logger.D(LogTag.Duplication, $"{code.Value}: {error}");
                        var fmt = ErrorCodeLocalization.Format(code.Value, error);
                        var result1 = await Application.UI.AskAsync(fmt, Question.RetryAbort);
                        if (result1)
                            return oldState;
                        return initialState;
                    }
                    await Logger.E(LogTag.Duplication, null, error);
                    return oldState;
            }
        }
    }
}
