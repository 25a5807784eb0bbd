using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    /// <summary>
    /// A check box or radio button, its checked state read and written on its dispatcher.
    /// </summary>
    public class ToggleButtonWrapper<T> : FrameworkElementWrapper<T>, ICheckBox, IToggleButton where T : ToggleButton
    {
        protected ToggleButtonWrapper(T control) : base(control)
        {
            IsChecked = ObservableProperty.Create<bool, RoutedEventHandler>(
                getter: () => Control.Dispatcher.Invoke(() => Control.IsChecked == true),
                setter: value => Control.Dispatcher.Invoke(() => Control.IsChecked = value),
                subscribe: h => { Control.Checked += h; Control.Unchecked += h; },
                unsubscribe: h => { Control.Checked -= h; Control.Unchecked -= h; },
                convertHandler: a => (sender, e) => a());
        }

        public IObservableProperty<bool> IsChecked { get; }
    }

    public sealed class CheckBoxWrapper : ToggleButtonWrapper<CheckBox>
    {
        public CheckBoxWrapper(CheckBox control) : base(control) { }
    }

    public sealed class RadioButtonWrapper : ToggleButtonWrapper<RadioButton>
    {
        public RadioButtonWrapper(RadioButton control) : base(control) { }
    }
}
