using VALLATIA.Portable.Model.UI.Profile;
using System;

namespace VALLATIA.Portable.Controller.Pages.Profile.Events
{
    /// <summary>
    /// Event argument of a switch requested event.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public sealed class SwitchRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchRequestedEventArgs"/> class.
        /// </summary>
        /// <param name="tab">The tab.</param>
        public SwitchRequestedEventArgs(ProfileTab tab) => Tab = tab;

        /// <summary>
        /// The tab the user asked to switch to; the current state decides the step.
        /// </summary>
        public ProfileTab Tab { get; }
    }
}
