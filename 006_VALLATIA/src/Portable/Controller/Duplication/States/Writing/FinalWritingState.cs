using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Message.Write;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Controller.Duplication.States.Writing
{
    /// <summary>
    /// Writes the key with the write message; a write the tool reports as failed fails the flow.
    /// The write is the last state: the flow ends with it.
    /// </summary>
    public sealed class FinalWritingState : State<IDuplicationFlowController>
    {
        private readonly IRoundtripMessage<H2> writeMessage;

        /// <summary>
        /// The original, the state of another copy, the data to keep and the keys' crack data are
        /// what the end of the A flow (saving the key, another copy) took; they are accepted for
        /// the callers and not used.
        /// </summary>
        public FinalWritingState(IDuplicationFlowController controller, IRoundtripMessage<H2> writeMessage, Model.Key.Key original,
            IState newCopyState, IMessage toSave, CrackKeyData crackKeyData = null) : base(controller)
        {
            this.writeMessage = writeMessage;
        }

        public override AsyncFlow<IState> RunFlow()
        {
            return Controller.UpdateLedsAsync(LedsState.WhileWrite)
                             .Where(_ => Controller.ChangeStep(DuplicationStep.Writing))
                             .SelectMany(_ => Controller.RoundtripResultAsync(writeMessage), (_, h2) => h2)
                             .Where(_ => Controller.UpdateLedsAsync(LedsState.Phase2DuplicationCompleted))
                             .Where(_ => Controller.ChangeStep(DuplicationStep.Completed))
                             .Select(_ => (IState)null);
        }
    }
}
