using VALLATIA.Portable.ADT.Fallible;
using static VALLATIA.Portable.Application.CloningPage;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.UI.Profile;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// First state for registration.
    /// </summary>
    /// <seealso cref="VALLATIA.Portable.Controller.Pages.Profile.States.ProfileState" />
    public sealed class RegistrationNextState : ProfileState
    {
        /// <summary>
        /// Gets the singleton instance of <see cref="RegistrationNextState"> RegistrationNextState </see>.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static readonly ProfileState Instance = new RegistrationNextState();

        /// <summary>
        /// Private so that only the shared Instance exists.
        /// </summary>
        private RegistrationNextState() { }

        public override IEnumerable<Action> Actions
        {
            get
            {
                // Cancel goes back to email login without clearing a token, unlike
                // MissingDataState.
                yield return Action.Cancel(new EmailLogin());
                // Next does not read the form here; checking the data is left to
                // RegistrationSaveState.
                yield return Action.Next(Next);
            }
        }

        /// <remarks>
        /// <see cref="ProfileMode.Registration"/>
        /// </remarks>
        public override ProfileMode Mode => ProfileMode.Registration;

        /// <summary>
        /// A tab switch request while registering leads to the same step as Next.
        /// </summary>
        public override ProfileStep SwitchRequested => RegistrationSaveState.Instance;

        /// <summary>
        /// Executes an action when the state starts to be used.
        /// </summary>
        /// <param name="viewModel">The view model of the calling context.</param>
        /// <returns>
        /// The new state of the profile.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">viewModel is null.</exception>
        public override Task<ProfileStep> LoadedAsync(
            ProfileViewModel viewModel)
        {
            // Checked first so a null view model fails before any event is raised.
            if (viewModel is null) throw new System.ArgumentNullException(nameof(viewModel));

            // Loads an empty user so the registration form starts with blank fields.
            viewModel.OnDataReceived(User.Empty);

            return Task.FromResult<ProfileStep>(
                ProfileStep.Nothing.Instance);
        }

        private static ProfileStep Next(ProfileViewModel viewModel)
        {
            // The view model is not used, but null is still rejected, as in LoadedAsync.
            if (viewModel is null) throw new System.ArgumentNullException(nameof(viewModel));

            return RegistrationSaveState.Instance;
        }
    }
}
