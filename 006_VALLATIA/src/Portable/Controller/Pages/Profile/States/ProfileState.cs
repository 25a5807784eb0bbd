using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.UI.Profile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// A state of the profile page: the actions it offers, its mode, whether it is loading, and
    /// what happens when it becomes the active state or a tab switch is requested.
    /// </summary>
    public abstract class ProfileState
    {
        /// <summary>
        /// The actions the page shows while this state is active; none unless a state says so.
        /// </summary>
        public virtual IEnumerable<Action> Actions => Enumerable.Empty<Action>();

        public virtual bool Loading => false;

        public abstract ProfileMode Mode { get; }

        /// <summary>
        /// The step taken after the page asked to switch tab; by default the state stays.
        /// </summary>
        public virtual ProfileStep SwitchRequested => ProfileStep.Nothing.Instance;

        /// <summary>
        /// Runs when the state becomes the active state; the step returned is taken next.
        /// </summary>
        public virtual Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel) => Task.FromResult(ProfileStep.Nothing.Instance);

        /// <summary>
        /// Wraps a fallible action so that a failure is handled as in
        /// <see cref="HandleErrorAsync(ProfileViewModel, CancellableFallible{ProfileStep}, Func{ProfileStep})" />.
        /// </summary>
        public static Func<ProfileViewModel, Task<ProfileStep>> HandleErrorAsync(Func<ProfileViewModel, Task<CancellableFallible<ProfileStep>>> action, Func<ProfileStep> onError)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            if (onError == null) throw new ArgumentNullException(nameof(onError));
            return async viewModel => await HandleErrorAsync(viewModel, await action(viewModel), onError);
        }

        /// <summary>
        /// A success gives its step and a cancellation keeps the state. A missing or expired login
        /// leads to the login page; any other failure is shown to the user and onError decides
        /// the step.
        /// </summary>
        public static async Task<ProfileStep> HandleErrorAsync(ProfileViewModel viewModel, CancellableFallible<ProfileStep> step, Func<ProfileStep> onError)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            if (onError == null) throw new ArgumentNullException(nameof(onError));

            switch (step)
            {
                case Success<ProfileStep> success:
                    return success.Value;

                case Failed<ProfileStep> failed:
                    var (error, code) = failed;
                    if (code == ErrorCode.NotLoggedIn || code == ErrorCode.TokenInvalidOrExpired || error == "Empty token")
                    {
                        await viewModel.Application.ReauthenticateAsync();
                        return ProfileStep.Nothing.Instance;
                    }

                    await Logger.E(code ?? ErrorCode.Generic, error);
                    return onError();

                default:
                    return ProfileStep.Nothing.Instance;
            }
        }
    }
}
