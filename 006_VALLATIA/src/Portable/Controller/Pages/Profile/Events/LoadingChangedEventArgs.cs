using System;

namespace VALLATIA.Portable.Controller.Pages.Profile.Events
{
    /// <summary>
    /// Arguments for a LoadingChanged event
    /// </summary>
    public sealed class LoadingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingChangedEventArgs"/> class.
        /// </summary>
        /// <param name="loading">if set to <c>true</c> [loading].</param>
        public LoadingChangedEventArgs(bool loading) => Loading = loading;

        /// <summary>
        /// True while a request runs, false when the page can be used again.
        /// </summary>
        public bool Loading { get; }
    }
}
