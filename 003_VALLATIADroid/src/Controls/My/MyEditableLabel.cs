/*
 * Wraps an EditableLabel so it can be used as an IEditableLabel, exposing the control's own
 * Editable and Text properties and re-raising its Enter and Next events as this wrapper's events.
 */
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using System;

namespace VALLATIA.Droid.Controls.My
{
    public sealed class MyEditableLabel : MyView<EditableLabel>, IEditableLabel
    {
        public event EventHandler Enter;
        public event EventHandler Next;
        public IObservableProperty<bool> Editable => Control.Editable;
        public IObservableProperty<string> Text => Control.Text;

        public MyEditableLabel(EditableLabel control)
                : base(control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }
            // The forwarders pass the inner control's sender through, so subscribers see the
            // EditableLabel as sender, not this wrapper.
            Control.Enter += (sender, e) => Enter?.Invoke(sender, e);
            Control.Next += (sender, e) => Next?.Invoke(sender, e);
        }
    }
}
