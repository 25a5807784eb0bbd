using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// A combo box of (key, value) pairs that shows the values; it can be changed only while
    /// <see cref="Editable"/> is true.
    /// </summary>
    public class EditableComboBox : ComboBox
    {
        public EditableComboBox()
        {
            Editable = new ObservableProperty<bool>(true);
            Editable.Link(editable => Dispatcher.Invoke(() => IsEnabled = editable));
            Items = new ObservableProperty<List<(string key, string value)>>(new List<(string key, string value)>());
            Items.Link(items => Dispatcher.Invoke(() => ItemsSource = items?.Select(i => i.value).ToList()));
        }

        public IObservableProperty<bool> Editable { get; }

        public new IObservableProperty<List<(string key, string value)>> Items { get; }

        /// <summary>
        /// The key of the selected pair; null when nothing is selected or the key is unknown.
        /// </summary>
        public string SelectedKey
        {
            get => SelectedIndex >= 0 && SelectedIndex < Items.Value.Count ? Items.Value[SelectedIndex].key : null;
            set => SelectedIndex = Items.Value.FindIndex(i => i.key == value);
        }

        public new event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectionChanged?.Invoke(this, e);
        }
    }
}
