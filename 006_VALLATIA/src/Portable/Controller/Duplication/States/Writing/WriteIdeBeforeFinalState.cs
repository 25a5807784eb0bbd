using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Message.Write;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Controller.Duplication.States.Writing
{
    /*
     * The key screen may change after the 07 message which occurs just before the writing. We need to wait again for a couple
     * to avoid writing on the wrong key.
     *
     * On key screen change, waiting message is asked then the basic writing sequence.
     */
    public sealed class WriteIdeBeforeFinalState : State<IDuplicationFlowController>
    {
        private readonly IRoundtripMessage<H2> ideWritingMessage;
        private readonly Key original;
        private readonly IRoundtripMessage<H2> writeMessage;
        private readonly IMessage toSave;
        private readonly IState newCopyState;

        public WriteIdeBeforeFinalState(IDuplicationFlowController controller, IRoundtripMessage<H2> ideWritingMessage,
            IRoundtripMessage<H2> writeMessage, Key original, IState newCopyState = null, IMessage toSave = null) : base(controller)
        {
            this.original = original;
            this.ideWritingMessage = ideWritingMessage;
            this.writeMessage = writeMessage;
            // Without a next-copy state, another copy re-enters this same state, so it waits for
            // the blank key again before the identification write.
            this.newCopyState = newCopyState ?? this;
            this.toSave = toSave;
        }

        public override AsyncFlow<IState> RunFlow()
        {
            // The order matters: the blank key is confirmed before the screen, lights and
            // identification write change, so nothing is written to a key swapped after the 07
            // message.
            return Controller.WaitTargetAsync(original)
                    .Where(key => Controller.ChangeStep(DuplicationStep.Writing))
                    .Where(key => Controller.UpdateLedsAsync(LedsState.WhileWrite))
                    .SelectMany(key => Controller.RoundtripAsync(ideWritingMessage),
                        (key, h2) => (IState)new FinalWritingState(Controller, writeMessage, original, newCopyState, toSave));
        }
    }
}
