using System;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Model.Tool;
using System.Collections.Generic;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.UI.Profile;

namespace VALLATIA.Portable.Controller.Pages.Profile.States {
    /// <summary>
    /// <see cref="ProfileState" /> for future transition to displaying the current product+user information.
    /// </summary>
    public sealed class LoadingNormalState : ProfileState {
        private readonly BranolioTool tool;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingNormalState" /> class.
        /// </summary>
        /// <param name="tool">An optional <see cref="BranolioTool" /> to display and eventually edit.</param>
        public LoadingNormalState(BranolioTool tool = null) { this.tool = tool; }

        /// <inheritdoc />
        public override bool Loading => true;

        /// <inheritdoc />
        public override ProfileMode Mode => ProfileMode.Normal;

        /// <summary>
        /// Occurs when the state becomes the active state of <see cref="ProfileViewModel.LoadedAsync" />.
        /// </summary>
        /// <param name="viewModel">The current <see cref="ProfileViewModel" />.</param>
        /// <returns>
        /// A task representing the eventual completion of the operations described in this method.
        /// </returns>
        public override async Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel) {
            CancellableFallible<User> processed = await UserController.GetUserDataAsync(viewModel);

            if (!(tool is null)) {
                processed = processed.Select(u => {
                    // The key is the serial followed by the model. Two tools with the same key
                    // make ToDictionary throw.
                    Dictionary<string, BranolioTool> stools = u.BranolioTools.ToDictionary(t => t.Serial + t.Model, t => t);

                    // The supplied tool replaces an existing tool with the same key, or is added
                    // as a new one.
                    stools[tool.Serial + tool.Model] = tool;

                    return u
                        .Set(UserMetadata.NullableBooleanField.HasBranolioTools, true)
                        .Set(
                            UserMetadata.ListOfBranolioToolField.BranolioTools,
                            stools.Values.ToList()
                        );
                });
            }

            // When a tool is supplied, loading leads straight to editing, so the merged tool can
            // be reviewed and saved.
            CancellableFallible<ProfileStep> step = processed.Select<ProfileStep>(user => (tool is null ? (ProfileState)new NormalState(user) : new EditingState(user)));

            return await HandleErrorAsync(viewModel, step, () => new CloningPage.DeviceChoice(false));
        }
    }
}
