/*
 * Wraps an EditableComboBox as the portable IComboBox, exposing its selection, item list and
 * editability as observable properties. SelectedKey reads and writes the control's SelectedKey and
 * uses SelectionChanged as its change event. Items is built with ObservableProperty.Passive and no
 * change event: reads snapshot the control's items, writes replace them all. Editable simply
 * forwards the control's own property.
 */
using System;
using System.Linq;

using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid.Controls.My
{
    public sealed class MyEditableComboBox : MyView<EditableComboBox>, Portable.View.Controls.IComboBox
    {
        public MyEditableComboBox(EditableComboBox control) : base(control)
        {
            SelectedKey = ObservableProperty.Create(() => control.SelectedKey,
                                                    key => control.SelectedKey = key,
                                                    handler => control.SelectionChanged += handler,
                                                    handler => control.SelectionChanged -= handler);

            // Each read builds a fresh list of (key, value) tuples, so editing the returned list
            // leaves the control unchanged until the list is assigned back.
            Items = ObservableProperty.Passive(() => control.Items.Select(p => (p.Key, p.Value)).ToList(),
                                               items =>
                                               {
                                                   // Clearing first makes assignment a full replace;
                                                   // items are added in list order, and a null key or
                                                   // value throws midway, leaving the earlier pairs
                                                   // already added.
                                                   control.ClearItems();
                                                   foreach (var (key, value) in items)
                                                       AddItem(key, value);
                                               });
        }


        public IObservableProperty<System.Collections.Generic.List<(string key, string value)>> Items { get; }
        public IObservableProperty<string> SelectedKey { get; }
        public IObservableProperty<bool> Editable => Control.Editable;

        private void AddItem(string key, string value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            Control.AddItem(key, value);
        }

        public static MyEditableComboBox FromId(Android.Views.View view, int id)
        {
            if (view is null)
                throw new ArgumentNullException(nameof(view));

            return new MyEditableComboBox(view.FindViewById<EditableComboBox>(id));
        }
    }
}
