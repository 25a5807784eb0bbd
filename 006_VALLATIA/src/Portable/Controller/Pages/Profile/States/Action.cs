using VALLATIA.Portable.Application;
using VALLATIA.Portable.Model.UI;
using System;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// Represents an user action in a state in the profile's state flow.
    /// </summary>
    public sealed class Action
    {
        /// <summary>
        /// Initializes a new instance of <see cref="Action"/>.
        /// </summary>
        /// <param name="handler">Action handler.</param>
        /// <param name="position">Position of the action in the UI.</param>
        private Action(ActionType type, Func<ProfileViewModel, Task<ProfileStep>> handler, ActionPosition position)
        {
            Type = type;
            // Every action needs a handler because callers invoke it without checking; the
            // factories that take delegates or states reject null before reaching this point.
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
            Position = position;
        }

        /// <summary>
        /// Action handler.
        /// </summary>
        public Func<ProfileViewModel, Task<ProfileStep>> Handler { get; }

        /// <summary>
        /// Posicão da ação.
        /// </summary>
        public ActionPosition Position { get; }

        /// <summary>
        /// Type of the action.
        /// </summary>
        public ActionType Type { get; }

        /// <summary>
        /// Creates a cancel action.
        /// </summary>
        /// <param name="nextState">Next state which is transitioned to when
        /// the action is invoked.</param>
        /// <returns>Cancel action.</returns>
        public static Action Cancel(ProfileState nextState)
        {
            if (nextState == null)
            {
                throw new ArgumentNullException(nameof(nextState));
            }
            // Cancel actions always sit at the top, while edit, next and save actions sit at the
            // bottom.
            return new Action(ActionType.Cancel, Lift(nextState), ActionPosition.Top);
        }
        
        /// <summary>
        /// Creates a cancel action.
        /// </summary>
        /// <param name="nextState">Next step which is transitioned to when
        /// the action is invoked.</param>
        /// <returns>Cancel action.</returns>
        public static Action Cancel(ProfileStep nextState)
        {
            // Unlike the ProfileState overload, a null step is accepted here, so a null step is
            // what the handler returns when cancel is invoked.
            return new Action(ActionType.Cancel, Lift(() => nextState), ActionPosition.Top);
        }

        /// <summary>
        /// Creates a cancel action which clears the token on the client.
        /// </summary>
        public static Action ClearTokenAndCancel(CloningPage page)
        {
            // The page is captured by the handler and returned unchanged, and a null page is not
            // rejected here.
            return new Action(ActionType.Cancel, Lift((model) =>
            {
                // An empty string is stored in place of the token before the flow moves to the
                // cloning page. This runs only when the action is invoked, not when it is created.
                model.Application.Persistence.StoreToken("");
                return page;
            }), ActionPosition.Top);
        }

        /// <summary>
        /// Creates an edit action.
        /// </summary>
        /// <param name="action">Action to be invoked when the action activates.</param>
        /// <returns>Edit action.</returns>
        public static Action Edit(Func<ProfileStep> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            return new Action(ActionType.Edit, Lift(action), ActionPosition.Bottom);
        }

        /// <summary>
        /// Creates a next action.
        /// </summary>
        /// <param name="action">Action to be invoked when this action activates.</param>
        /// <returns>Next action.</returns>
        public static Action Next(Func<ProfileViewModel, ProfileStep> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            return new Action(ActionType.Next, Lift(action), ActionPosition.Bottom);
        }

        /// <summary>
        /// Creates a save action.
        /// </summary>
        /// <param name="handler">Action to be invoked when the action activates.</param>
        /// <returns>Save action.</returns>
        public static Action Save(Func<ProfileViewModel, Task<ProfileStep>> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            // The handler is stored as given, so it can do real asynchronous work such as a server
            // save before choosing the next step.
            return new Action(ActionType.Save, handler, ActionPosition.Bottom);
        }

        /// <summary>
        /// Lifts synchronous function to an asynchronous function.
        /// </summary>
        /// <param name="action">Synchronous function.</param>
        /// <returns>Asynchronous function.</returns>
        private static Func<ProfileViewModel, Task<ProfileStep>> Lift(Func<ProfileStep> action)
        {
            // The view model is ignored, so the given function runs on every invocation and picks
            // its step at that time.
            return Lift((ProfileViewModel vm) => action());
        }

        /// <summary>
        /// Lifts synchronous function to an asynchronous function.
        /// </summary>
        /// <param name="action">Synchronous function.</param>
        /// <returns>Asynchronous function.</returns>
        private static Func<ProfileViewModel, Task<ProfileStep>> Lift(Func<ProfileViewModel, ProfileStep> action)
        {
            // The function runs synchronously when the handler is called, and its exception
            // propagates from that call rather than through the returned task.
            return (ProfileViewModel vm) => Task.FromResult(action(vm));
        }

        /// <summary>
        /// Lifts simple state to a function resulting this simple state.
        /// </summary>
        /// <param name="nextState">Simple state to be returned.</param>
        /// <returns>Function which results in the simple state provided.</returns>
        private static Func<ProfileViewModel, Task<ProfileStep>> Lift(ProfileState nextState)
        {
            // The same state instance is returned on every invocation.
            return Lift(() => nextState);
        }
    }
}
