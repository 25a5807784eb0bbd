using System.Windows;
using System.Windows.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    public sealed class CheckBoxWrapper : FrameworkElementWrapper<CheckBox>, ICheckBox
    {
        public CheckBoxWrapper(CheckBox control) : base(control)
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
}
