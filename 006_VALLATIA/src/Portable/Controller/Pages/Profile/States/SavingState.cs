/*
 * Saves the edited profile: on load it stamps the current UI culture into the user, posts it as
 * JSON to "users/myprofile", and turns the parsed reply into a NormalState showing the returned
 * user. Failures go through HandleErrorAsync, which falls back to an EditingState holding the
 * stamped user.
 */
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Profile;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using VALLATIA.Portable.Model.UI.Profile;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    internal sealed class SavingState : ProfileState
    {
        private readonly User user;

        public SavingState(User user)
            => this.user = user ?? throw new ArgumentNullException(nameof(user));

        public override bool Loading => true;

        public override ProfileMode Mode => ProfileMode.Saving;

        public async override Task<ProfileStep> LoadedAsync(ProfileViewModel viewModel)
        {
            if (viewModel == null) throw new System.ArgumentNullException(nameof(viewModel));

            // Lang takes the current UI culture name, for example "de-DE"; the stamped user is
            // used both for the request and for the error fallback.
            var userWithLang = user.Set(UserMetadata.StringField.Lang, System.Globalization.CultureInfo.CurrentUICulture.Name);
            JObject userAsJObject = userWithLang.ToJObject();

            CancellableFallible<ProfileStep> successSaveStep = await
                viewModel
                    .PostJSONRoundtripAsync("users/myprofile", userAsJObject, ShouldLog(userWithLang))
                        .Select(res => new { jsonRes = res, loaded = res.FromJToken<User>() })
                            .Select<ProfileStep>(a => new NormalState(a.loaded));

            return
                await HandleErrorAsync(
                    viewModel,
                    successSaveStep,
                    () => new EditingState(userWithLang));
        }

        public override string ToString() => $"{nameof(SavingState)}: {user}";

        /// <summary>
        /// True only when all three password fields are null, empty or whitespace, so logging is
        /// requested only for saves that carry no password.
        /// </summary>
        private static bool ShouldLog(Model.IUser saving)
            => string.IsNullOrWhiteSpace(saving.Password)
                && string.IsNullOrWhiteSpace(saving.OldPassword)
                && string.IsNullOrWhiteSpace(saving.ConfirmPassword);
    }
}
