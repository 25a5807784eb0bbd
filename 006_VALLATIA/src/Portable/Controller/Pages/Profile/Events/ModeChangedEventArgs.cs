using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.UI.Profile;
using System;

namespace VALLATIA.Portable.Controller.Pages.Profile.Events
{
    /// <summary>
    /// Arguments of a mode change event (when switching to registration mode).
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public sealed class ModeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="user">The user.</param>
        public ModeChangedEventArgs(
            ProfileMode mode,
            IUser user)
        {
            // Neither value is checked; User may be null.
            Mode = mode;
            User = user;
        }

        public ProfileMode Mode { get; }

        /// <summary>
        /// Can be null, since the constructor does not check it.
        /// </summary>
        public IUser User { get; }
    }
}
