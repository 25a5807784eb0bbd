using VALLATIA.Portable.Model.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALLATIA.Portable.Controller.Pages.Profile.Events
{
    /// <summary>
    /// Arguments for an actions has changed event.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public sealed class ActionsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionsChangedEventArgs"/> class.
        /// </summary>
        /// <param name="left">The left actions.</param>
        /// <param name="right">The right actions.</param>
        /// <exception cref="System.ArgumentNullException">left or right are null.</exception>
        public ActionsChangedEventArgs(IEnumerable<UIAction> left, IEnumerable<UIAction> right)
        {
            // Both lists are checked before any copy, so no half-built args are created.
            if (left is null) throw new ArgumentNullException(nameof(left));
            if (right is null) throw new ArgumentNullException(nameof(right));

            // Copied now, so later changes to the source sequences do not reach handlers.
            LeftActions = left.ToList();
            RightActions = right.ToList();
        }

        /// <summary>
        /// Always a list copied in the constructor, never null.
        /// </summary>
        public IEnumerable<UIAction> LeftActions { get; }

        public IEnumerable<UIAction> RightActions { get; }
    }
}
