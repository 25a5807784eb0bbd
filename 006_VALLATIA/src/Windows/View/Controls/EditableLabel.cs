using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// A text that reads as a label and becomes a text box while <see cref="Editable"/> is true.
    /// Return raises <see cref="Enter"/>, Tab raises <see cref="Next"/>.
    /// </summary>
    public class EditableLabel : TextBox
    {
        public EditableLabel()
        {
            Editable = new ObservableProperty<bool>(false);
            Editable.Link(editable => Dispatcher.Invoke(() =>
            {
                IsReadOnly = !editable;
                BorderThickness = new Thickness(editable ? 1 : 0);
            }));
        }

        public IObservableProperty<bool> Editable { get; }

        public event EventHandler Enter;

        public event EventHandler Next;

        public new event EventHandler TextChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            TextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Return) Enter?.Invoke(this, EventArgs.Empty);
            else if (e.Key == Key.Tab) Next?.Invoke(this, EventArgs.Empty);
        }
    }
}
