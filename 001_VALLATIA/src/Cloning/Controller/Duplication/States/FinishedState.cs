/*
 * Final step of a duplication flow, run after a copy is made. It reads the key twice, then saves
 * the given messages through the controller when the tool's feature list allows key restore. It
 * reports completion to the user, with or without the save result, and waits for their end choice.
 * That choice picks the next state: a fresh initial state for a new key, or the newCopy state
 * passed in for another copy.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Messages;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Messages.KeyInfo;
using VALLATIA.Portable.Model.Keys;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.View;
using VALLATIA.Portable.Properties;
using KeyType = VALLATIA.Portable.Model.Keys.KeyType;

namespace VALLATIA.Cloning.Controller.Duplication.States
{
    public sealed class FinishedState : IDuplicationState
    {
        public FinishedState(CrackKeyData crackKeyData, IDuplicationState newCopy, params IMessage[] toSave)
        {
            // newCopy is required because RunFlow returns it as the next state when the user picks
            // another copy.
            this.newCopy = newCopy ?? throw new ArgumentNullException(nameof(newCopy));

            this.crackKeyData = crackKeyData;

            // A null toSave becomes an empty array, so SaveMessageAsync returns null and no save
            // is attempted.
            this.toSave = toSave ?? new IMessage[0];
        }

        public AsyncFlow<IDuplicationState> RunFlow(DuplicationFlowController controller) => Task.Run<Fallible<IDuplicationState>>(async () =>
        {
            // Each pass reads once on both antennas with a check that accepts any read and allows
            // a replacement key; the flow goes on whatever the reads return.
            await TryReadKeyAsync(controller);
            await TryReadKeyAsync(controller);

            string saveMessage = await SaveMessageAsync(controller);

            // A null or blank save message shows the plain completion text; otherwise the save
            // result is formatted into the done message.
            controller.RequestAction(
                UserAction.DuplicationCompleted,
                string.IsNullOrWhiteSpace(saveMessage)
                    ? Loc.Key_copy_completed
                    : string.Format(Loc.CFI_Key_Done_Message, saveMessage));

            switch (await controller.WaitEndChoiceAsync())
            {
                case DuplicationFlowController.EndChoice.NewKey:
                    return InitialState.Create().Success();
                case DuplicationFlowController.EndChoice.NewCopy:
                    return newCopy.Success();
                // Any end choice other than the two handled ones throws instead of returning a
                // state.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        });

        private readonly CrackKeyData crackKeyData;

        private readonly IDuplicationState newCopy;

        private readonly IMessage[] toSave;

        /// <summary>
        /// Feature names are matched exactly; Megamos keys need their own restore feature, separate
        /// from the general one.
        /// </summary>
        private static bool HasRestore(FeaturesUtils.FeaturesData features) => features.Features.Contains("RESTORE_KEY");

        private static bool HasRestoreMegamos(FeaturesUtils.FeaturesData features) => features.Features.Contains("RESTORE_KEY_MEGAMOS");

        private static bool IsMegamos(IMessage arg)
        {
            // Only H1 key info messages can count as Megamos; every other message type is treated
            // as non-Megamos.
            if (!(arg is H1 keyInfo)) return false;

            switch (keyInfo.KeyType)
            {
                case KeyType.Megamos10:
                case KeyType.GKMClosed:
                case KeyType.GKMSniffer:
                case KeyType.GKMFull:
                case KeyType.GKMUnconfigured:
                case KeyType.TKMClosed:
                case KeyType.TKMSniffer:
                case KeyType.TKMFull:
                case KeyType.TKMUnconfigured:
                case KeyType.MegamosDaewoo:
                case KeyType.MegamosKia:
                case KeyType.Megamos128:
                    return true;
                default:
                    return false;
            }
        }

        private static Task TryReadKeyAsync(SharedControllerBase controller)
        {
            return controller.ReadKeyOnceFlow(
                _ => Task.FromResult(true),
                UserAction.DuplicationCompleted,
                AntennaType.Both,
                possibleReplacement: true);
        }

        private async Task<string> SaveMessageAsync(DuplicationFlowController flowController)
        {
            // No messages or no tool info means nothing is saved and the plain completion text is
            // shown.
            if (toSave.Length == 0 || flowController.Serial.ToolInfo == null)
            {
                return null;
            }

            var toolInfo = flowController.Serial.ToolInfo;
            // The feature lookup is started once and awaited only in the branch that applies.
            var featuresData = FeaturesUtils.GetFeaturesDataAsync(
                toolInfo,
                client: flowController.Client,
                token: flowController.AuthenticationToken);

            // One Megamos message is enough to require the Megamos restore feature for the whole
            // set. Example: a Megamos128 H1 plus any other message checks only
            // RESTORE_KEY_MEGAMOS.
            if (toSave.Any(IsMegamos))
            {
                var restoreMegamos = await featuresData.Select(features => HasRestoreMegamos(features));
                // A null result or failed lookup counts as not allowed, so nothing is saved.
                if (!(restoreMegamos?.OrDefault() ?? false))
                {
                    return null;
                }
            }
            else
            {
                var restore = await featuresData.Select(features => HasRestore(features));
                if (!(restore?.OrDefault() ?? false))
                {
                    return null;
                }
            }

            // crackKeyData is passed as given from the constructor, which does not check it for
            // null.
            var saveMessage = await flowController.SaveMessagesAsync(crackKeyData, toSave);
            // A null or failed save yields null, which falls back to the plain completion text.
            return saveMessage?.OrDefault();
        }
    }
}
