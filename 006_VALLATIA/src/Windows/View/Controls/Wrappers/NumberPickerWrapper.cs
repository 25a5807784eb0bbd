using VALLATIA.Portable.View.Controls;
using System;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    /// <summary>
    /// Min and max can only be written here, so the range must be set up before Value is read back.
    /// </summary>
    sealed class NumberPickerWrapper : FrameworkElementWrapper<NumberPicker>, INumberPicker
    {
        public NumberPickerWrapper(NumberPicker control) : base(control)
        {
        }

        public event EventHandler ValueChanged
        {
            add { this.Control.ValueChanged += value; }
            remove { this.Control.ValueChanged -= value; }
        }

        public int MaxValue
        {
            set { Control.MaxValue = value; }
        }

        public int MinValue
        {
            set { Control.MinValue = value; }
        }

        /// <summary>
        /// Reads and writes go straight to the control, so they keep whatever range rule it
        /// applies.
        /// </summary>
        public int Value { get => Control.Value; set => Control.Value = value; }
    }
}
