using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Controller.Duplication
{
    /// <summary>
    /// What the writing states do on the connected tool and on the server. Every call is a flow
    /// that ends with the flow's cancellation.
    /// </summary>
    public interface IDuplicationFlowController : IServerUtils
    {
        ToolInfoWithConnection ToolInfo { get; }

        /// <summary>
        /// True when the tool works the write code out itself.
        /// </summary>
        bool IsCrackLocal { get; }

        /// <summary>
        /// Shows the step; always true, so it can filter a flow.
        /// </summary>
        bool ChangeStep(DuplicationStep step);

        AsyncFlow<Unit> UpdateLedsAsync(LedsState state);

        /// <summary>
        /// Waits until the original key is on the tool and gives the key read.
        /// </summary>
        AsyncFlow<Model.Key.Key> WaitOriginalAsync(Model.Key.Key original);

        /// <summary>
        /// Waits until the original key is taken away (unless it is already away) and a key to
        /// write is on the tool, and gives that key; the original itself is a target only when
        /// acceptOriginal is set.
        /// </summary>
        AsyncFlow<Model.Key.Key> WaitTargetAsync(Model.Key.Key original, bool acceptOriginal = false, bool originalAway = false);

        AsyncFlow<T> RoundtripAsync<T>(IRoundtripMessage<T> message) where T : class, IMessage;

        /// <summary>
        /// As <see cref="RoundtripAsync{T}"/>; a reply that reports a failure fails the flow.
        /// </summary>
        AsyncFlow<T> RoundtripResultAsync<T>(IRoundtripMessage<T> message) where T : class, IResultMessage;

        /// <summary>
        /// Sends the tool's reply and the keys to the server, and gives the message the server
        /// answers for the tool.
        /// </summary>
        AsyncFlow<T> ServerRoundtripResultAsync<T>(IMessage toolReply, CrackKeyData keys) where T : class, IMessage;
    }
}
