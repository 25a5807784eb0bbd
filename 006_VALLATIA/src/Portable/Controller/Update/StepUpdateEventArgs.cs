using System;
using VALLATIA.Portable.Model.UI;

namespace VALLATIA.Portable.Controller.Update
{
    /// <summary>
    /// The step an update has reached and its progress, from 0 to 100.
    /// </summary>
    public sealed class StepUpdateEventArgs : EventArgs
    {
        public StepUpdateEventArgs(UpdateStep step, double percent)
        {
            Step = step;
            Percent = percent;
        }

        public UpdateStep Step { get; }

        public double Percent { get; }
    }
}
