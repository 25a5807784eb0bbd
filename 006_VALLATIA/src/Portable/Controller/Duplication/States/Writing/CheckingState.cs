using System;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Crack;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Message.Write;
using VALLATIA.Portable.Model.Server;

namespace VALLATIA.Portable.Controller.Duplication.States.Writing
{
    /// <summary>
    /// Writing-stage entry state: verifies the original key, then hands off to ValidationState or,
    /// when cracking is local, straight to final writing.
    /// </summary>
    public sealed class CheckingState : State<IDuplicationFlowController>
    {
        private readonly Model.Key.Key original;
        private readonly IP5 p5;

        public CheckingState(IDuplicationFlowController controller, IP5 p5, Model.Key.Key original) : base(controller)
        {
            this.p5 = p5 ?? throw new ArgumentNullException(nameof(p5));
            this.original = original ?? throw new ArgumentNullException(nameof(original));
        }

        public override AsyncFlow<IState> RunFlow()
        {
            // A PW message skips waiting for the original and goes directly to waiting for the
            // blank, then always passes a null save payload to ValidationState.
            if (p5 is PW)
            {
                Controller.ChangeStep(Model.UI.DuplicationStep.Step_Writing_PleaseTouch);

                return Controller.UpdateLedsAsync(LedsState.Blink_PleaseTouch)
                                 .Where(_ =>
                                 {
                                     return Controller.WaitTargetAsync(original, false, true);
                                 })
                                 .Where(_ =>
                                 {
                                     return Controller.UpdateLedsAsync(LedsState.Blink_GreenRed);
                                 })
                                 .SelectMany(_ =>
                                 {
                                     // The H5 reply is awaited only to sequence the flow; its
                                     // content is discarded.
                                     return Controller.RoundtripResultAsync<H5>(p5);
                                 }, (_, h5) =>
                                 {
                                     return (IState)new ValidationState(Controller, original, null);
                                 });
            }

            var flow = Controller.UpdateLedsAsync(LedsState.Blink_GreenRed);
            var next = flow.SelectMany(_ =>
                             {
                                 // The key returned here, not the constructor's original, is
                                 // carried into the next step.
                                 return Controller.WaitOriginalAsync(original);

                             }, (_, used) =>
                             {
                                 return new { _, used };
                             })
                             .Where(x => Controller.ChangeStep(Model.UI.DuplicationStep.Step_Writing_PleaseTouch))
                             .SelectMany(x => NextStep(x.used), (x, result) => result);

            return next;
        }

        /// <summary>
        /// Local cracking builds the write message on the device side and needs no H5 roundtrip.
        /// </summary>
        private AsyncFlow<IState> NextStep(Model.Key.Key used)
        {
            if (Controller.IsCrackLocal)
            {
                // ToFinalState wraps the message so FinalWritingState receives a state object as
                // its predecessor.
                return new ToFinalState(Controller, p5.GeneratePA(), used);
            }

            var checking = Controller.RoundtripResultAsync<H5>(p5);
            return checking.Select(h5 =>
            {
                // H5 is kept for saving only when it carries additional data; otherwise null is
                // passed.
                return (IState)new ValidationState(Controller, used, h5.ContainsAdditional ? h5 : null);
            });

        }

        /// <summary>
        /// Adapter state that defers creating FinalWritingState until the flow runs, passing itself
        /// as the previous state.
        /// </summary>
        private sealed class ToFinalState : State<IDuplicationFlowController>
        {
            private readonly Model.Key.Key original;
            private readonly IRoundtripMessage<H2> writeMessage;

            public ToFinalState(IDuplicationFlowController controller, IRoundtripMessage<H2> writeMessage, Model.Key.Key original) : base(controller)
            {
                this.writeMessage = writeMessage;
                this.original = original;
            }

            public override AsyncFlow<IState> RunFlow()
            {
                return new FinalWritingState(Controller, writeMessage, original, this, null, null);
            }
        }
    }
}
