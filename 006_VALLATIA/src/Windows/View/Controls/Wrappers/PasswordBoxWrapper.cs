using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.Extensions;
using System;
using System.Windows.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    public sealed class PasswordBoxWrapper : FrameworkElementWrapper<PasswordBox>, ITextBox
    {
        public PasswordBoxWrapper(PasswordBox control) : base(control)
        {
            // The text is read through the TextObservable extension rather than a bound property.
            Text = Control.TextObservable();
        }

        /// <summary>
        /// Enter and Next are declared for ITextBox but are never raised in this class.
        /// </summary>
        public event EventHandler Enter;
        public event EventHandler Next;

        public IObservableProperty<string> Text
        {
            get;
        }
    }
}
