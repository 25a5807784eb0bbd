using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.Controller.Pages.Profile.Events;
using VALLATIA.Portable.Controller.Pages.Profile.States;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Properties;
using Newtonsoft.Json.Linq;
using static VALLATIA.Portable.Model.UI.Question;

namespace VALLATIA.Portable.Controller.Pages.Profile {
    /// <summary>
    /// Binds the <see cref="ProfilePage" /> to the logic code.
    /// </summary>
    public sealed class ProfileViewModel : IServerUtils {
        /// <summary>
        /// Passed to each new LoadingNormalState created by NormalAsync, so that tool is merged
        /// into the loaded user on every such load.
        /// </summary>
        private readonly BranolioTool tool;

        private ProfileMode mode;

        /// <summary>
        /// The active state, so that a step back to it keeps it as it is.
        /// </summary>
        private ProfileState state;

        /// <summary>
        /// Set by SetStateAsync from the active state, and run by RequestSwitchAsync after
        /// SwitchRequested is raised.
        /// </summary>
        private States.ProfileStep stateSwitchRequestedHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileViewModel" /> class.
        /// </summary>
        /// <param name="application">The application on which this view model will be bound.</param>
        /// <param name="tool">If not null, the <see cref="BranolioTool" /> already set.</param>
        /// <exception cref="ArgumentNullException"><paramref name="application" /> is <c>null</c>.</exception>
        public ProfileViewModel(ICloningApplication application, BranolioTool tool) {
            this.tool = tool;
            Application = application
                ?? throw new ArgumentNullException(nameof(application));

            // Starts as User.Empty rather than null, so Setter and GetUser can read CurrentUser
            // before any data is received.
            CurrentUser = User.Empty;
        }

        /// <summary>
        /// Occurs when a new action should be displayed in the <see cref="ProfilePage" />.
        /// </summary>
        public event EventHandler<ActionsChangedEventArgs> ActionsChanged;

        /// <summary>
        /// Occurs when new data is ready for this <see cref="ProfileViewModel" />.
        /// </summary>
        public event EventHandler<DataReceivedEventArgs> DataReceived;

        /// <summary>
        /// Occurs when this <see cref="ProfileViewModel" /> indicates that it is loading.
        /// </summary>
        public event EventHandler<LoadingChangedEventArgs> LoadingChanged;

        /// <summary>
        /// Occurs when the <see cref="ProfileMode" /> of this <see cref="ProfileViewModel" /> changes.
        /// </summary>
        public event EventHandler<ModeChangedEventArgs> ModeChanged;

        /// <summary>
        /// Occurs when this <see cref="ProfileViewModel" /> requests to switch to another tab.
        /// </summary>
        public event EventHandler<SwitchRequestedEventArgs> SwitchRequested;

        /// <summary>
        /// Occurs when the current user has <see cref="BranolioTool" /> that are not accepted.
        /// </summary>
        public event EventHandler<WrongBranolioToolsEventArgs> WrongBranolioTools;

        /// <summary>
        /// Gets the application on which this view model is bound.
        /// </summary>
        public ICloningApplication Application { get; }

        IServerUtilsApplication IServerUtils.Application => Application;

        /// <summary>
        /// Gets the current user.
        /// </summary>
        public User CurrentUser { get; private set; }

        /// <summary>
        /// Normalizes the current user and checks if it it ok to proceed.
        /// </summary>
        /// <returns>Potentially the normalized user if the check succeeds.</returns>
        public async Task<CancellableFallible<User>> GetAndCheckCurrentUserAsync() {
            Logger.G("Acquired lock");

            // GetUser works on a normalized copy and never writes CurrentUser, so the page keeps
            // the values the user typed.
            User user = GetUser();

            if (user is null) {
                return "Null user";
            }

            // RegisteredFrom is only filled in when it is blank, so a value already stored is
            // never overwritten.
            if (string.IsNullOrWhiteSpace(user.RegisteredFrom)) {
                user = user.Set(UserMetadata.StringField.RegisteredFrom, Application.RegisteredFrom);
            }

            // Each failure case first moves the page to where it can be handled, such as the Data
            // or Products tab or the login page, and then returns the failure.
            switch (await user.CheckUserAsync(this)) {
                case UserCheckResult.Ok _:
                    return user;

                case UserCheckResult.DataError notRegistered:
                    await RequestSwitchAsync(ProfileTab.Data); // it is your fault
                    return new Failed<User>(notRegistered.Error, notRegistered.Code);

                case UserCheckResult.ProductsError wrongBranolioTools:
                    await RequestSwitchAsync(ProfileTab.Products); // it is your fault
                    // The tab switch is awaited first, so the wrong tools are reported once the
                    // Products tab is active.
                    OnWrongBranolioTools(wrongBranolioTools.WrongTools);
                    return "Wrong tools";

                case UserCheckResult.ModelListFetchError notValidated:
                    await Application.Navigation.ModelListFetchErrorAsync(notValidated.Error, notValidated.Code); // not your fault (hopefully)
                    return new Failed<User>(notValidated.Error, notValidated.Code);

                default:
                    throw new InvalidOperationException("Unexpected user check result");
            }
        }

        /// <summary>
        /// Asynchronously set this <see cref="ProfileViewModel" /> to the state meant to display error related to missing data.
        /// </summary>
        /// <returns>
        /// A <see cref="Task" /> representing the eventual completion of this operation.
        /// </returns>
        public Task MissingDataAsync() => LoadedAsync(LoadingMissingDataState.Instance);

        /// <summary>
        /// Asynchronously set this <see cref="ProfileViewModel" /> to the state meant to handle data of a <see cref="NormalState" />.
        /// </summary>
        /// <returns>
        /// A <see cref="Task" /> representing the eventual completion of this operation.
        /// </returns>
        public async Task NormalAsync() => await LoadedAsync(new LoadingNormalState(tool));

        /// <summary>
        /// Post new information about the current user.
        /// </summary>
        /// <param name="user">The new information.</param>
        /// <exception cref="ArgumentNullException"><paramref name="user" /> is <c>null</c>.</exception>
        public void OnDataReceived(User user) {
            if (user is null) { throw new ArgumentNullException(nameof(user)); }

            Logger.D(LogTag.Profile, "Received data");
            CurrentUser = user;
            DataReceived?.Invoke(this, new DataReceivedEventArgs(user));
        }

        /// <summary>
        /// Asynchronously post the specified value and retrieve the server's answer, providing the logging automatically.
        /// </summary>
        /// <remarks>The server's answer is not deserialized, but directly provided to the client code, since the format of the server's answer may differ greater.</remarks>
        /// <param name="url">The URL where to send the request</param>
        /// <param name="value">The <see cref="JObject" /> to POST</param>
        /// <param name="log">Indicates if the serialized JSON should be logged.</param>
        /// <returns>The deserialized answer in an asynchronous chain.</returns>
        public AsyncFlow<JToken> PostJSONRoundtripAsync(string url, JObject value, bool log)
            => ((IServerUtils)this).PostJSONRoundtripAsync(url, value, log);

        /// <summary>
        /// Asynchronously set this <see cref="ProfileViewModel" /> to the state meant to display the registration form.
        /// </summary>
        /// <returns>
        /// A <see cref="Task" /> representing the eventual completion of this operation.
        /// </returns>
        public Task RegistrationAsync() => LoadedAsync(RegistrationNextState.Instance);

        /// <summary>
        /// Request this <see cref="ProfileViewModel" /> to switch to the specified tab.
        /// </summary>
        /// <param name="tab">The tab to switch to.</param>
        public async Task RequestSwitchAsync(ProfileTab tab) {
            SwitchRequested?.Invoke(this, new SwitchRequestedEventArgs(tab));
            // The handler comes from the active state and is run through StepAsync, so its result
            // can change the state or navigate.
            await StepAsync(async _ => await Task.FromResult(stateSwitchRequestedHandler));
        }

        /// <summary>
        /// Handle the setting of the specified property values.
        /// </summary>
        /// <param name="setter">The received user update's subset.</param>
        /// <param name="forceUpdate">Indicates whether the hard update should be forced in case that the client code doesn't care about the user update's outcome.</param>
        /// <exception cref="ArgumentNullException"><paramref name="setter" /> is <c>null</c>.</exception>
        public async Task Setter(Func<User, User> setter, bool forceUpdate = false) {
            if (setter is null) { throw new ArgumentNullException(nameof(setter)); }

            // Set when a list was cleared or filled in because a Has flag changed, so listeners
            // get the new data even if the setter's own result was kept.
            bool shouldUpdateAdd = false;

            User rawUser = setter(CurrentUser);
            User user = rawUser;

            // If the user declines the confirmation, HasBranolioTools is set back to true and the
            // existing tools are kept.
            if (CurrentUser.HasBranolioTools == true && user.HasBranolioTools == false && user.BranolioTools.Count > 0 && !await Application.UI.AskAsync(Loc.All_the_existing_products_will_be_deleted, YesNo)) {
                user = user.Set(UserMetadata.NullableBooleanField.HasBranolioTools, true);
            }

            // A false flag always empties the list. The flag value taken here is the one left
            // after the confirmation above.
            if (user.HasBranolioTools == false) {
                user = user.Set(UserMetadata.ListOfBranolioToolField.BranolioTools, new List<BranolioTool>());
                shouldUpdateAdd = CurrentUser.HasBranolioTools == true;
            } else if (CurrentUser.HasBranolioTools == false) {
                // Turning the flag on with an empty list adds one default entry, so the form
                // always has at least one row to edit.
                if (user.BranolioTools.Count == 0) {
                    user = user.Set(UserMetadata.ListOfBranolioToolField.BranolioTools, new List<BranolioTool> {
                        BranolioTool.Default
                    });
                }

                shouldUpdateAdd = true;
            }

            // This follows the same rules as the Branolio tools, applied to tools from other
            // manufacturers.
            if (CurrentUser.HasOtherManufacturersTools == true && user.HasOtherManufacturersTools == false && user.OtherManufacturersTools?.Count > 0 && !await Application.UI.AskAsync(Loc.All_the_existing_products_will_be_deleted, YesNo)) {
                user = user.Set(UserMetadata.NullableBooleanField.HasOtherManufacturersTools, true);
            }

            if (user.HasOtherManufacturersTools == false) {
                user = user.Set(UserMetadata.ListOfNonBranolioToolField.OtherManufacturersTools, new List<NonBranolioTool>());
            } else if (CurrentUser.HasOtherManufacturersTools == false) {
                // This has no null check, unlike the confirmation check above. It relies on the
                // list being non-null once the flag leaves false.
                if (user.OtherManufacturersTools.Count == 0) {
                    user = user.Set(UserMetadata.ListOfNonBranolioToolField.OtherManufacturersTools, new List<NonBranolioTool> {
                        NonBranolioTool.Default
                    });
                }

                shouldUpdateAdd = true;
            }

            if (!(user.BranolioTools is null)) {
                // Accessories are changed on the listed tool objects themselves, and the copied
                // list is then stored on the user.
                List<BranolioTool> branolioTools = user.BranolioTools.ToList();

                foreach (BranolioTool tool in branolioTools) {
                    // Only models whose name contains "mini" keep accessories. A null Model also
                    // has its accessories cleared.
                    if (tool.Model?.Contains("mini") != true) {
                        tool.Accessories = null;
                    }
                }

                user = user.Set(UserMetadata.ListOfBranolioToolField.BranolioTools, branolioTools);
            }

            CurrentUser = user;

            // A non-short-circuit "|" is used, but all operands are plain bools, so the result is
            // the same as "||".
            if (user != rawUser | shouldUpdateAdd | forceUpdate) {
                DataReceived?.Invoke(this, new DataReceivedEventArgs(CurrentUser));
            }
        }

        private User GetUser() {
            User user = CurrentUser;

            // When all three password fields are blank, each one becomes null, so blank strings
            // and null are treated the same way.
            if (string.IsNullOrWhiteSpace(user.OldPassword)
                && string.IsNullOrWhiteSpace(user.Password)
                && string.IsNullOrWhiteSpace(user.ConfirmPassword)) {

                user = user.Set(UserMetadata.StringField.OldPassword, null)
                    .Set(UserMetadata.StringField.Password, null)
                    .Set(UserMetadata.StringField.ConfirmPassword, null);
            }

            if (user.BranolioTools is null) { return user; }

            List<BranolioTool> tools = user.BranolioTools.ToList();

            foreach (BranolioTool tool in tools) {
                // Accessories without both a serial and a model are dropped. This changes the tool
                // objects shared with CurrentUser.
                tool.Accessories?.RemoveAll(a => string.IsNullOrWhiteSpace(a.Serial) || string.IsNullOrWhiteSpace(a.Model));
            }

            user = user.Set(UserMetadata.ListOfBranolioToolField.BranolioTools, tools);

            return user;
        }

        private async Task LoadedAsync(ProfileState initialState) {
            if (initialState is null) { throw new ArgumentNullException(nameof(initialState)); }

            // Models must be cached before the state's actions and LoadedAsync run.
            await this.GetModelsCachedFlow();
            await SetStateAsync(initialState);
        }

        private void OnActionsChanged(IEnumerable<States.Action> nextActions) {
            if (nextActions is null) { throw new ArgumentNullException(nameof(nextActions)); }

            List<UIAction> actions = nextActions.Select(StateActionToProfileAction).ToList();

            IEnumerable<UIAction> pageLeftActions = actions.Where(a => a.Position == ActionPosition.Top);
            IEnumerable<UIAction> pageRightActions = actions.Where(a => a.Position == ActionPosition.Bottom);

            ActionsChanged?.Invoke(this, new ActionsChangedEventArgs(pageLeftActions, pageRightActions));
        }

        private void OnLoadingChanged(bool loading) => LoadingChanged?.Invoke(this, new LoadingChangedEventArgs(loading));

        private void OnModeChanged(ProfileMode nextMode) {
            // ModeChanged is raised only when the mode actually changes.
            if (mode == nextMode) { return; }

            mode = nextMode;
            ModeChanged?.Invoke(this, new ModeChangedEventArgs(nextMode, CurrentUser));
        }

        private void OnWrongBranolioTools(IReadOnlyCollection<BranolioTool> wrongBranolioTools)
            => WrongBranolioTools?.Invoke(this, new WrongBranolioToolsEventArgs(wrongBranolioTools));

        private async Task SetStateAsync(ProfileState nextState) {
            if (nextState is null) { throw new ArgumentNullException(nameof(nextState)); }

            // Actions, mode and loading are published before LoadedAsync runs. LoadedAsync may
            // then move on to a further state.
            state = nextState;
            OnActionsChanged(nextState.Actions);
            OnModeChanged(nextState.Mode);
            OnLoadingChanged(nextState.Loading);
            stateSwitchRequestedHandler = nextState.SwitchRequested;

            await StepAsync(nextState.LoadedAsync);
        }

        private UIAction StateActionToProfileAction(States.Action action)
            => new UIAction(action.Type, () => StepAsync(action.Handler), action.Position);

        private async Task StepAsync(Func<ProfileViewModel, Task<ProfileStep>> step) {
            if (step is null) { throw new ArgumentNullException(nameof(step)); }

            ProfileStep nextStep = await step(this);

            // A step returning a ProfileState goes back into SetStateAsync, so one load can chain
            // through several states.
            switch (nextStep) {
                // A state returning itself (after a failed check or save) stays, keeping what was
                // typed.
                case ProfileStep.ProfileState next when next.NextState != state:
                    await SetStateAsync(next.NextState);
                    break;
                case ProfileStep.CloningPage page:
                    await Application.Navigation.NavigateToAsync(page.NextPage);
                    break;
            }
        }
    }
}
