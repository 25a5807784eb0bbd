using System.Windows.Controls;
using System.Windows.Media.Animation;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.Extensions;
using System;
using System.Windows.Media;
using VALLATIA.Portable.Extensions;

namespace VALLATIA.Windows.View.Controls.Wrappers {
    /// <summary>
    /// Wraps a Label whose content is treated as text, with colour setting and dispatcher-bound
    /// observation.
    /// </summary>
    public sealed class LabelWrapper :
        FrameworkElementWrapper<Label>,
        ILabel, IMouse {

        public IObservableProperty<string> Text { get; }

        /// <summary>
        /// Throws if the label has no Tag set.
        /// </summary>
        public string Tag => this.Control.Tag.ToString();

        public LabelWrapper(Label control) : base(control) {
            // Passive: no change event is wired, so only writes through this property are seen by
            // subscribers.
            this.Text = ObservableProperty.Passive(
                () => this.Control.Content?.ToString() ?? string.Empty,
                value => this.Control.Content = value);
        }

        /// <summary>
        /// Delivers values on this label's dispatcher, each paired with the label.
        /// </summary>
        public IObservable<(ILabel Label, T T)> ObserveOn<T>(IObservable<T> observable) => observable.ObserveOnDispatchable(this).Select(t => ((ILabel)t.Item1, t.Item2));

        public void SetBackgroundColor(byte a, byte r, byte g, byte b) {
            this.Control.Background = new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }

        public void SetForegroundColor(byte a, byte r, byte g, byte b) {
            this.Control.Foreground = new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }
    }
}
