using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.UI.Profile;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// Sends the completed user to the server; on success the user goes on to the device choice,
    /// on failure back to the missing data form.
    /// </summary>
    internal sealed class SavingMissingDataState : ProfileState
    {
        private readonly User user;

        public SavingMissingDataState(User user)
            => this.user = user ?? throw new ArgumentNullException(nameof(user));

        public override bool Loading => true;

        public override ProfileMode Mode => ProfileMode.Saving;

        public override async Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));

            var userWithLang = user.Set(UserMetadata.StringField.Lang, CultureInfo.CurrentUICulture.Name);

            // Passwords are not part of this form, so the request may be logged.
            CancellableFallible<ProfileStep> step = await viewModel
                .PostJSONRoundtripAsync("users/myprofile", userWithLang.ToJObject(), true)
                    .Select(json => (ProfileStep)new Application.CloningPage.DeviceChoice());

            return await HandleErrorAsync(viewModel, step, () => MissingDataState.Instance);
        }

        public override string ToString() => $"{nameof(SavingMissingDataState)}: {user}";
    }
}
