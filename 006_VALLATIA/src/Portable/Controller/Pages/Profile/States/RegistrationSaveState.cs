using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using static VALLATIA.Portable.Application.CloningPage;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// Second state of the registration: the products tab is shown and the form can be sent. A
    /// user that fails the check or the server stays here.
    /// </summary>
    public sealed class RegistrationSaveState : ProfileState
    {
        public static readonly ProfileState Instance = new RegistrationSaveState();

        private RegistrationSaveState() { }

        public override IEnumerable<Action> Actions
        {
            get
            {
                yield return Action.Cancel(new EmailLogin());
                yield return Action.Save(HandleErrorAsync(RegisterAsync, () => this));
            }
        }

        public override ProfileMode Mode => ProfileMode.Registration;

        public override async Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel)
        {
            if (viewModel is null) throw new System.ArgumentNullException(nameof(viewModel));

            await viewModel.RequestSwitchAsync(ProfileTab.Products);
            return ProfileStep.Nothing.Instance;
        }

        public override string ToString() => nameof(RegistrationSaveState);

        /// <summary>
        /// Registers the checked user; the account is still to be confirmed by e-mail, so the user
        /// is told so and sent to the e-mail login.
        /// </summary>
        private static Task<CancellableFallible<ProfileStep>> RegisterAsync(ProfileViewModel viewModel) =>
            viewModel
                .GetAndCheckCurrentUserAsync()
                    .LiftFlow()
                        .SelectMany(
                            user => ((IServerUtils)viewModel).PostJSONRoundtripAsync(
                                "auth/local/register",
                                user.Set(UserMetadata.StringField.Lang, CultureInfo.CurrentUICulture.Name).ToJObject(),
                                false,
                                true),
                            (user, json) => user)
                        .Where(_ => Logger.W(ErrorCode.NotEnoughPrivileges, Loc.AUTH_USER_NOT_CONFIRMED).LiftFlow())
                        .Select(_ => (ProfileStep)new EmailLogin());
    }
}
