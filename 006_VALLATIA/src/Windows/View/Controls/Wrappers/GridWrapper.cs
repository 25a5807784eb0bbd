using System.Windows.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Wraps a Grid so it gains the shared visibility, enabled and click behaviour.
    /// </summary>
    public sealed class GridWrapper : FrameworkElementWrapper<Grid> {
        public GridWrapper(Grid control) : base(control) { }
    }
}
