using System;
using System.Windows.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.Extensions;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Exposes an EditableLabel through the portable interface; text and editability map onto the
    /// control, and Enter and Next are forwarded.
    /// </summary>
    internal sealed class EditableLabelWrapper : FrameworkElementWrapper<EditableLabel>, IEditableLabel {

        public IObservableProperty<string> Text { get; }

        public IObservableProperty<bool> Editable => this.Control.Editable;

        public EditableLabelWrapper(EditableLabel control) : base(control) {
            this.Text = ObservableProperty.Create(
                () => this.Control.Text,
                value => this.Control.Text = value,
                h => this.Control.TextChanged += h,
                h => this.Control.TextChanged -= h);
        }

        /// <summary>
        /// Handlers are attached to the control itself, so the sender they receive is the control,
        /// not this wrapper.
        /// </summary>
        public event EventHandler Enter {
            add => this.Control.Enter += value;
            remove => this.Control.Enter -= value;
        }

        public event EventHandler Next {
            add => this.Control.Next += value;
            remove => this.Control.Next -= value;
        }
    }
}
