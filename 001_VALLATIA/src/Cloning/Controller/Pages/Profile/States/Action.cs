using System;
using System.Threading.Tasks;
using VALLATIA.Cloning.Model.UI;
using VALLATIA.Cloning.Shared.Application;

namespace VALLATIA.Cloning.Controller.Pages.Profile.States {
    /// <summary>
    /// Describe an action available to the user in the <see cref="ProfilePage" />.
    /// </summary>
    public sealed class Action {
        /// <summary>
        /// Instances come only from the factories below, which fix the action type and whether it
        /// shows on the left or right.
        /// </summary>
        private Action(ActionType type, Func<ProfileViewModel, Task<ProfileStep>> handler, ActionPosition position) {
            Type = type;
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
            Position = position;
        }

        /// <summary>
        /// Gets the handler <see cref="Func{T, TResult}" /> to perform when this <see cref="Action" /> is triggered.
        /// </summary>
        public Func<ProfileViewModel, Task<ProfileStep>> Handler { get; }

        /// <summary>
        /// Gets where this <see cref="Action" /> should appear.
        /// </summary>
        public ActionPosition Position { get; }

        /// <summary>
        /// Gets the <see cref="ActionType" /> indicating how this <see cref="Action" /> should appear to the user
        /// and the handling of this <see cref="Action" />.
        /// </summary>
        public ActionType Type { get; }

        /// <summary>
        /// Creates a new cancellation action.
        /// </summary>
        /// <param name="nextState">The next state of the current profile.</param>
        /// <returns>A new cancellation action, to transition to the specified <see cref="ProfileState" />.</returns>
        public static Action Cancel(ProfileState nextState) {
            if (nextState is null) { throw new ArgumentNullException(nameof(nextState)); }
            // This overload rejects a null state. The ProfileStep overload below does not check
            // its argument.
            return new Action(ActionType.Cancel, Lift(nextState), ActionPosition.Left);
        }

        /// <summary>
        /// Creates a new cancellation action that transitions to the specified <see cref="ProfileStep" />.
        /// </summary>
        /// <param name="nextState">The next step of the current profile.</param>
        /// <returns>A new cancellation action, to transition to the specified <see cref="ProfileStep" />.</returns>
        public static Action Cancel(ProfileStep nextState) => new Action(ActionType.Cancel, Lift(() => nextState), ActionPosition.Left);

        /// <summary>
        /// Creates a new cancellation action that clear the authentication token before performing the cancellation.
        /// </summary>
        /// <param name="page">The page where to navigate.</param>
        /// <returns>A new cancellation action.</returns>
        public static Action ClearTokenAndCancel(CloningPage page)
            => new Action(
                ActionType.Cancel,
                Lift(model => {
                    // The stored token is replaced by an empty string before the page to navigate
                    // to is returned.
                    model.Application.Persistence.StoreToken(string.Empty);
                    return page;
                }),
                ActionPosition.Left);

        /// <summary>
        /// Creates a new edit action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>A new edit action, to transition to the next state decided by the specified <see cref="Func{T, TResult}" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="action" /> is <c>null</c>.</exception>
        public static Action Edit(Func<ProfileStep> action) {
            if (action is null) { throw new ArgumentNullException(nameof(action)); }
            return new Action(ActionType.Edit, Lift(action), ActionPosition.Right);
        }

        /// <summary>
        /// Creates a new next action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>A new next action, to transition to the next state decided by the specified <see cref="Func{T, TResult}" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="action" /> is <c>null</c>.</exception>
        public static Action Next(Func<ProfileViewModel, ProfileStep> action) {
            if (action is null) { throw new ArgumentNullException(nameof(action)); }
            return new Action(ActionType.Next, Lift(action), ActionPosition.Right);
        }

        /// <summary>
        /// Creates a new save action.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <returns>A new save action, to transition to the next state decided by the specified <see cref="Func{T, TResult}" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="handler" /> is <c>null</c>.</exception>
        public static Action Save(Func<ProfileViewModel, Task<ProfileStep>> handler) {
            if (handler is null) { throw new ArgumentNullException(nameof(handler)); }
            // Save is the only factory whose handler is already asynchronous, so it is used
            // without Lift.
            return new Action(ActionType.Save, handler, ActionPosition.Right);
        }

        /// <summary>
        /// Lifts the specified action from returned types to the corresponding tasks.
        /// </summary>
        /// <param name="action">The action to lift.</param>
        /// <returns>The lifted action.</returns>
        private static Func<ProfileViewModel, Task<ProfileStep>> Lift(Func<ProfileStep> action)
            => Lift(_ => action());

        /// <summary>
        /// Lifts the specified action from returned types to the corresponding tasks.
        /// </summary>
        /// <param name="action">The action to lift.</param>
        /// <returns>The lifted action.</returns>
        private static Func<ProfileViewModel, Task<ProfileStep>> Lift(Func<ProfileViewModel, ProfileStep> action)
            => vm => Task.FromResult(action(vm));

        /// <summary>
        /// Lifts the specified state to an action that transitions to it.
        /// </summary>
        /// <param name="nextState">Another mode in the profile page.</param>
        /// <returns>The lifted action.</returns>
        private static Func<ProfileViewModel, Task<ProfileStep>> Lift(ProfileState nextState)
            => Lift(() => (ProfileStep)nextState);
    }
}
