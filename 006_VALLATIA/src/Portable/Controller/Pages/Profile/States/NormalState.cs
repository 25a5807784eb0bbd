using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.UI.Profile;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// Normal state. It loads the given user.
    /// </summary>
    /// <seealso cref="VALLATIA.Portable.Controller.Pages.Profile.States.ProfileState" />
    public sealed class NormalState : ProfileState
    {
        /// <summary>
        /// Kept so that Edit and LoadedAsync both work on the user this state was built with.
        /// </summary>
        private readonly User user;

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalState"/> class.
        /// </summary>
        /// <param name="user">The user to switch to normal state.</param>
        public NormalState(User user) => this.user = user;

        /// <summary>
        /// The only action offered is Edit; a normal profile cannot be saved without entering
        /// editing first.
        /// </summary>
        public override IEnumerable<Action> Actions {
            get {
                yield return Action.Edit(Edit);
            }
        }

        /// <remarks>
        /// <see cref="ProfileMode.Normal" />
        /// </remarks>
        public override ProfileMode Mode => ProfileMode.Normal;

        /// <summary>
        /// Executes an action when the state starts to be used.
        /// </summary>
        /// <param name="viewModel">The view model of the calling context.</param>
        /// <returns>
        /// The new state of the profile.
        /// </returns>
        public override Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel)
        {
            // Pushes the stored user to the view each time the state loads, so the page always
            // shows the last saved data.
            viewModel.OnDataReceived(this.user);

            // Nothing tells the caller to stay in this state after loading.
            return Task.FromResult<ProfileStep>(
                ProfileStep.Nothing.Instance);
        }

        /// <summary>
        /// Returns a string representation of this state.
        /// </summary>
        /// <returns>A string representing the state.</returns>
        public override string ToString() => $"{nameof(NormalState)}: {user}";

        /// <summary>
        /// Editing starts from the same user that is shown, not from what the view holds.
        /// </summary>
        private ProfileStep Edit() => new EditingState(user);
    }
}
