using System;
using System.Threading.Tasks;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;

namespace VALLATIA.Portable.Controller.Pages.Profile.States {
    /// <summary>
    /// <see cref="ProfileState" /> for future transition to displaying the current product+user information, but with missing data.
    /// </summary>
    public sealed class LoadingMissingDataState : ProfileState {
        /// <summary>
        /// Indicates that the user is still loading.
        /// </summary>
        public static readonly ProfileState Instance = new LoadingMissingDataState();

        private LoadingMissingDataState() { }

        /// <inheritdoc />
        public override bool Loading => true;

        /// <inheritdoc />
        public override ProfileMode Mode => ProfileMode.MissingData;

        /// <summary>
        /// Occurs when the state becomes the active state of <see cref="ProfileViewModel.LoadedAsync" />.
        /// </summary>
        /// <param name="viewModel">The current <see cref="ProfileViewModel" />.</param>
        /// <returns>
        /// A task representing the eventual completion of the operations described in this method.
        /// </returns>
        public override async Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel) {
            if (viewModel is null) { throw new ArgumentNullException(nameof(viewModel)); }

            AsyncFlow<User> userFlow = UserController.GetUserDataAsync(viewModel);

            // OnDataReceived runs only when the load succeeds. A failure goes to HandleErrorAsync
            // below.
            CancellableFallible<ProfileStep> data = await userFlow.Select<ProfileStep>(
                user => {
                    viewModel.OnDataReceived(user);

                    return MissingDataState.Instance;
                });

            // On an unhandled error the fallback is the device choice page, with false as its
            // argument.
            return await HandleErrorAsync(viewModel, data, () => new CloningPage.DeviceChoice(false));
        }
    }
}
