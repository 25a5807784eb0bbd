using VALLATIA.Portable.Model.Tool;
using System;
using System.Collections.Generic;

namespace VALLATIA.Portable.Controller.Pages.Profile.Events
{
    /// <summary>
    /// Arguments of a WrongBranolioTools event.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public sealed class WrongBranolioToolsEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrongBranolioToolsEventArgs"/> class.
        /// </summary>
        /// <param name="wrongBranolioTools">The wrong branolio tools.</param>
        public WrongBranolioToolsEventArgs(
            IReadOnlyCollection<BranolioTool> wrongBranolioTools)
            => WrongBranolioTools = wrongBranolioTools;

        /// <summary>
        /// Not checked or copied; it may be null and shares the caller's collection.
        /// </summary>
        public IReadOnlyCollection<BranolioTool> WrongBranolioTools { get; }
    }
}
