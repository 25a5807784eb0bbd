using System.Windows.Media;
using VALLATIA.Portable.View.Controls;
using System.Windows.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Adds colour setting to wrappers of WPF controls; each call builds a new solid brush from
    /// ARGB bytes.
    /// </summary>
    public class ControlWrapper<T> : FrameworkElementWrapper<T>, IColorable where T : Control {

        protected ControlWrapper(T control) : base(control) { }

        public void SetBackgroundColor(byte a, byte r, byte g, byte b) => Control.Background = GetBrush(a, r, g, b);
        
        public void SetForegroundColor(byte a, byte r, byte g, byte b) => Control.Foreground = GetBrush(a, r, g, b);

        private static SolidColorBrush GetBrush(byte a, byte r, byte g, byte b) {
            return new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }
    }
}
