using System.Windows.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Exposes a WPF TextBox as a text control; Text reads and writes the box and notifies on every
    /// TextChanged.
    /// </summary>
    public sealed class TextBoxWrapper : FrameworkElementWrapper<TextBox>, ITextControl {

        public IObservableProperty<string> Text { get; }

        public TextBoxWrapper(TextBox control) : base(control) {
            this.Text = ObservableProperty.Create<string, TextChangedEventHandler>(
                () => this.Control.Text,
                value => this.Control.Text = value,
                h => this.Control.TextChanged += h,
                h => this.Control.TextChanged -= h,
                h => (s, e) => h());
        }
    }
}
