using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Crack;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Message.Write;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Portable.Controller.Duplication.States.Writing
{
    /// <summary>
    /// Waits for the blank, obtains a write message, then moves to FinalWritingState carrying
    /// toSave.
    /// </summary>
    public sealed class ValidationState : State<IDuplicationFlowController>
    {
        private readonly Model.Key.Key original;
        private readonly H5 toSave;

        /// <summary>
        /// original and toSave are stored unchecked; toSave may be null.
        /// </summary>
        public ValidationState(IDuplicationFlowController controller, Model.Key.Key original, H5 toSave) : base(controller)
        {
            this.original = original;
            this.toSave = toSave;
        }

        public override AsyncFlow<IState> RunFlow()
        {
            var flow = Controller.UpdateLedsAsync(LedsState.Blink_PleaseTouch);
            return flow.SelectMany(_ =>
                       {
                           // The resulting target key is needed only for the server request in
                           // SelectWriteMsg.
                           return Controller.WaitTargetAsync(original, false,false);

                       }, (_, targetKey) =>
                       {
                           return new { _, targetKey };
                       })
                       .SelectMany(a =>
                       {
                           return SelectWriteMsg(a.targetKey);
                       }, (a, writeMsg) =>
                       {
                           return (IState)new FinalWritingState(Controller, writeMsg, original, this, toSave, null);

                       });
        }

        private AsyncFlow<IRoundtripMessage<H2>> SelectWriteMsg(Model.Key.Key targetKey)
        {
            DeviceType deviceType = Controller.ToolInfo.Type;
            // Reads the flag from ToolInfo rather than Controller.IsCrackLocal used in
            // CheckingState.
            if (deviceType.IsCrackLocal)
            {
                // Local path returns synchronously, relying on a conversion to AsyncFlow, with no
                // LED or step change.
                return original.H1.GenerateP2().LiftFlow();
            }

            var flow = Controller.UpdateLedsAsync(LedsState.Blink_GreenRed)
                           .Where(a => Controller.ChangeStep(DuplicationStep.Step_Writing_RequestServerCode))
                           .SelectMany(a =>
                           {
                               // The device's H9 reply must arrive before the server call, since
                               // it is forwarded to the server.
                               return Controller.RoundtripResultAsync<H9>(EmptyMessage.P6);

                           }, (a, h9) =>
                           {
                               return new { a, h9 };

                           })
                           .Where(a => Controller.ChangeStep(DuplicationStep.Step_Writing_GenerateWriteCode))
                           .SelectMany(a =>
                           {
                               // Server request combines the device reply with data from both the
                               // original and target keys.
                               return Controller.ServerRoundtripResultAsync<P9>(a.h9, CrackKeyData.ToCrackKeyData(original, targetKey));

                           }, (a, p9) =>
                           {
                               return (IRoundtripMessage<H2>)p9;
                           });

            return flow;
        }
    }
}
