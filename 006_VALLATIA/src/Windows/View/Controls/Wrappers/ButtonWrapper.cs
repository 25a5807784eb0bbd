using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using System.Windows.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers
{
    public sealed class ButtonWrapper : ControlWrapper<Button>, IButton
    {
        public ButtonWrapper(Button control) : base(control)
        {
            Text = ObservableProperty.Passive(
                getter: () => Control.Content?.ToString(),
                setter: value =>
                {
                    // Text only replaces null or string content, so a button whose content is an
                    // element such as an image is left untouched.
                    if (Control.Content == null || Control.Content is string)
                    {
                        Control.Content = value;
                    }
                }
            );
        }

        public IObservableProperty<string> Text
        {
            get;
        }
    }
}
