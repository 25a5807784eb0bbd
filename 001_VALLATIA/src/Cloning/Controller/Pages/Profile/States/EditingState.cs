using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Extensions.Async;

namespace VALLATIA.Portable.Controller.Pages.Profile.States {
    /// <summary>
    /// <see cref="ProfileState" /> for future transition to editing account info.
    /// </summary>
    internal sealed class EditingState : ProfileState {
        private readonly User savedUser;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditingState" /> class.
        /// </summary>
        /// <param name="savedUser">The user data stored so far.</param>
        public EditingState(User savedUser) { this.savedUser = savedUser; }

        /// <summary>
        /// Gets the actions for the this state.
        /// </summary>
        /// <returns>The actions for the editing state.</returns>
        public override IEnumerable<Action> Actions {
            get {
                // Cancel reloads the user with no tool, so unsaved edits, including machines added
                // from USB, are discarded.
                yield return Action.Cancel(new LoadingNormalState());
                yield return Action.Save(
                    HandleErrorAsync(SaveAsync, () => this));
            }
        }

        /// <inheritdoc />
        public override ProfileMode Mode => ProfileMode.Edit;

        /// <summary>
        /// Occurs when the state becomes the active state of <see cref="ProfileViewModel.LoadedAsync" />.
        /// </summary>
        /// <param name="viewModel">The current <see cref="ProfileViewModel" />.</param>
        /// <returns>
        /// A task representing the eventual completion of the operations described in this method.
        /// </returns>
        public override async Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel) {
            // The saved data is shown first. USB machines are then merged in one at a time through
            // Setter.
            viewModel.OnDataReceived(savedUser);

            await viewModel.Application.Serial.EnumerateUSBConnected().ForEachAsync(tool =>
                viewModel.Setter(u => {
                    BranolioTool branolioTool = new BranolioTool {
                        Model = tool.DeviceType.ToServerString(),
                        Serial = tool.Serial
                    };

                    // Assumes the list is non-null, and Setter replaces a null list whenever
                    // HasBranolioTools is false.
                    List<BranolioTool> branolioTools = u.BranolioTools.ToList();

                    // A USB machine that equals one already listed is skipped, so reconnecting a
                    // device adds nothing.
                    if (branolioTools.Any(ex => ex == branolioTool)) { return u; }

                    branolioTools.Add(branolioTool);

                    return u.Set(UserMetadata.ListOfBranolioToolField.BranolioTools, branolioTools);
                }, true));

            return ProfileStep.Nothing.Instance;
        }

        /// <inheritdoc />
        public override string ToString() => $"EditingState: {savedUser}";

        /// <summary>
        /// Asynchronously save the current user on the server.
        /// </summary>
        /// <param name="viewModel">The current <see cref="ProfileViewModel" />.</param>
        /// <returns>
        /// A <see cref="SavingState" /> for the checked user, or a failure if the check does not succeed.
        /// </returns>
        private static Task<CancellableFallible<ProfileStep>> SaveAsync(ProfileViewModel viewModel)
            => viewModel.GetAndCheckCurrentUserAsync().LiftFlow().Select(checkedUser => (ProfileStep)new SavingState(checkedUser));
    }
}
