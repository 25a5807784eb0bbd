using System.Windows.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.Extensions;
using System;
using System.Windows.Media;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    public sealed class TextBlockWrapper : FrameworkElementWrapper<TextBlock>, ILabel
    {
        public TextBlockWrapper(TextBlock control) : base(control)
        {
            Text = ObservableProperty.Passive(
                getter: () => Control.Text,
                setter: value => Control.Text = value
            );
        }

        public IObservableProperty<string> Text
        {
            get;
        }

        public string Tag
        {
            get
            {
                // An empty string is returned when the tag is missing, so callers never receive
                // null.
                return Control.Tag?.ToString() ?? "";
            }
        }

        public IObservable<(ILabel control, T value)> ObserveOn<T>(IObservable<T> observable)
        {
            // Each pair is recast so that subscribers receive the wrapper as an ILabel together
            // with the value.
            return observable.ObserveOnDispatchable(this)
                .Select(t => ((ILabel)t.Item1, t.Item2));
        }

        /// <summary>
        /// Each call builds a new brush from the four bytes, where a is the alpha channel.
        /// </summary>
        public void SetBackgroundColor(byte a, byte r, byte g, byte b)
        {
            Control.Background = new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }

        public void SetForegroundColor(byte a, byte r, byte g, byte b)
        {
            Control.Foreground = new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }
    }
}
