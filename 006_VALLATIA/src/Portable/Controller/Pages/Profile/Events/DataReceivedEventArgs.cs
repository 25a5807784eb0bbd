using VALLATIA.Portable.Model.Profile;
using System;

namespace VALLATIA.Portable.Controller.Pages.Profile.Events
{
    /// <summary>
    /// Arguments for a DataReceived event.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public sealed class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataReceivedEventArgs"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <exception cref="System.ArgumentNullException">user</exception>
        public DataReceivedEventArgs(User user) => this.User = user ?? throw new ArgumentNullException(nameof(user));

        /// <summary>
        /// Never null; the constructor rejects null.
        /// </summary>
        public User User { get; }
    }
}
