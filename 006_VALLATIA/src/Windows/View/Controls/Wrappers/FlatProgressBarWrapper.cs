using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Forwards progress values to and from the FlatProgressBar unchanged.
    /// </summary>
    public sealed class FlatProgressBarWrapper : FrameworkElementWrapper<FlatProgressBar>, IProgressBar {

        public FlatProgressBarWrapper(FlatProgressBar control) : base(control) { }

        public double Value {
            get => this.Control.Value;
            set => this.Control.Value = value;
        }
    }
}
