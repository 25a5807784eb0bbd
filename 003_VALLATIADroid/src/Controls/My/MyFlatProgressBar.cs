/*
 * Exposes a FlatProgressBar as the portable IProgressBar, passing Value straight through to the
 * control both ways.
 */
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Droid.Controls.My
{
    public sealed class MyFlatProgressBar : MyView<FlatProgressBar>, IProgressBar
    {
        public MyFlatProgressBar(FlatProgressBar control) : base(control)
        {
        }

        public double Value { get => Control.Value; set => Control.Value = value; }
    }
}
