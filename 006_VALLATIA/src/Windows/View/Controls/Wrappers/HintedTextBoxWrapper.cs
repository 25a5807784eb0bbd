using System;
using System.Windows.Input;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Wraps a HintedTextBox and turns Tab and Return key releases into Next and Enter events.
    /// </summary>
    public sealed class HintedTextBoxWrapper : FrameworkElementWrapper<HintedTextBox>, IHintedTextBox {

        public bool IsDefault => this.Control.IsDefault;

        public IObservableProperty<string> Text => this.Control.TextObservable;

        public HintedTextBoxWrapper(HintedTextBox control) : base(control) {
            this.Control.KeyUp += this.Control_KeyUp;
        }

        public void FocusText() => this.Control.FocusText();

        public event EventHandler Enter;

        public event EventHandler Next;

        private void Control_KeyUp(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case Key.Tab:
                    this.Next?.Invoke(this, EventArgs.Empty);
                    // Marking the key handled stops other handlers of this routed key event from
                    // acting on it.
                    e.Handled = true;
                    break;
                case Key.Return:
                    this.Enter?.Invoke(this, EventArgs.Empty);
                    e.Handled = true;
                    break;
            }
        }
    }
}
