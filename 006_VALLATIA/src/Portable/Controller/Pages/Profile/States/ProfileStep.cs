using VALLATIA.Portable.Model.UI.Profile;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// Result of a state action: stay (Nothing), move to another profile state or leave for a
    /// cloning page.
    /// </summary>
    public abstract class ProfileStep
    {
        protected ProfileStep() { }

        public abstract override string ToString();

        /// <summary>
        /// Lets actions return a state directly; it is wrapped as a ProfileState step.
        /// </summary>
        public static implicit operator ProfileStep(Controller.Pages.Profile.States.ProfileState nextState)
            => new ProfileState(nextState);

        /// <summary>
        /// Lets actions return a page directly; it is wrapped as a CloningPage step.
        /// </summary>
        public static implicit operator ProfileStep(Application.CloningPage nextPage)
            => new CloningPage(nextPage);

        public sealed class Nothing : ProfileStep
        {
            /// <summary>
            /// Private so that Nothing.Instance is the only value, and checks can compare by
            /// reference.
            /// </summary>
            private Nothing() { }

            public override string ToString() => "Nothing";

            public static readonly ProfileStep Instance = new Nothing();
        }

        /// <summary>
        /// When the next step is a profile state
        /// </summary>
        public class ProfileState : ProfileStep
        {
            public ProfileState(Controller.Pages.Profile.States.ProfileState nextState)
                => NextState = nextState;

            /// <summary>
            /// The next state of the profile
            /// </summary>
            public Controller.Pages.Profile.States.ProfileState NextState { get; }

            /// <see cref="ProfileState.ToString">ToString in ProfileState</see>
            public override string ToString() => $"[{nameof(ProfileState)} {NextState}]";
        }

        /// <summary>
        /// When the next step is a cloning page
        /// </summary>
        public class CloningPage : ProfileStep
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="CloningPage"/> class.
            /// </summary>
            public CloningPage(Application.CloningPage nextPage) => NextPage = nextPage;

            /// <summary>
            /// The next cloning page
            /// </summary>
            public Application.CloningPage NextPage { get; }

            /// <see cref="ProfileState.ToString">ToString in ProfileState</see>
            public override string ToString() => $"[{nameof(CloningPage)} {NextPage}]";
        }
    }
}
