using VALLATIA.Portable.ADT.Fallible;
using static VALLATIA.Portable.Application.CloningPage;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.UI.Profile;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// Missing data state in the profile page. Will check the data and switch if necessary to the
    /// SavingMissingDataState.
    /// </summary>
    internal sealed class MissingDataState : ProfileState
    {
        /// <summary>
        /// The instance of the state.
        /// </summary>
        public static readonly ProfileState Instance = new MissingDataState();

        /// <summary>
        /// Private so that the shared Instance is the only MissingDataState; states can be compared
        /// by reference.
        /// </summary>
        private MissingDataState() { }

        public override IEnumerable<Action> Actions
        {
            get
            {
                // Leaving this state discards the stored token before going back to the email
                // login page.
                yield return
                    Action.ClearTokenAndCancel(
                        new EmailLogin());

                // A failed check or save returns this same state, so the user stays on the missing
                // data form.
                yield return
                    Action.Save(
                        HandleErrorAsync(
                            SaveAsync,
                            () => this));
            }
        }

        /// <remarks>
        /// <see cref="ProfileMode.MissingData"/>
        /// </remarks>
        public override ProfileMode Mode => ProfileMode.MissingData;

        /// <summary>
        /// Returns a string describing the state.
        /// </summary>
        /// <returns>A string representing the state.</returns>
        public override string ToString() => $"{nameof(MissingDataState)}";

        /// <summary>
        /// Reads and checks the current user from the form; only a user that passes becomes a
        /// SavingMissingDataState.
        /// </summary>
        private static Task<CancellableFallible<ProfileStep>> SaveAsync(ProfileViewModel viewModel) =>
            viewModel
                .GetAndCheckCurrentUserAsync()
                    .LiftFlow()
                        .Select(user => (ProfileStep)new SavingMissingDataState(user));
    }
}
