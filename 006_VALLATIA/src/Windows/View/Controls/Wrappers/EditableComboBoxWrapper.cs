using System.Windows.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Exposes an EditableComboBox through the portable combo box interface; editability and items
    /// come straight from the control's own observables.
    /// </summary>
    public sealed class EditableComboBoxWrapper : FrameworkElementWrapper<EditableComboBox>, IComboBox {

        public IObservableProperty<int> SelectedIndex { get; }

        public IObservableProperty<string> SelectedKey { get; }

        public IObservableProperty<bool> Editable => this.Control.Editable;

        public IObservableProperty<System.Collections.Generic.List<(string key, string value)>> Items => this.Control.Items;
        
        public EditableComboBoxWrapper(EditableComboBox control) : base(control) {
            this.SelectedIndex = ObservableProperty.Create<int, System.EventHandler<SelectionChangedEventArgs>>(
                () => this.Control.SelectedIndex,
                index => this.Control.SelectedIndex = index,
                h => this.Control.SelectionChanged += h,
                h => this.Control.SelectionChanged -= h,
                a => (sender, e) => a());

            // SelectedKey shares the SelectionChanged event with SelectedIndex, so one selection
            // change notifies subscribers of both properties.
            this.SelectedKey = ObservableProperty.Create<string, System.EventHandler<SelectionChangedEventArgs>>(
                    () => this.Control.SelectedKey,
                    key => this.Control.SelectedKey = key,
                    h => this.Control.SelectionChanged += h,
                    h => this.Control.SelectionChanged -= h,
                    a => (sender, e) => a());
        }
    }
}
