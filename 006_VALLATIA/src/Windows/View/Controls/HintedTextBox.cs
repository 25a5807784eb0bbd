using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// A text box (or, with <see cref="IsPassword"/>, a password box) that shows <see cref="Hint"/>
    /// while it is empty.
    /// </summary>
    public class HintedTextBox : Grid
    {
        private readonly TextBox textBox = new TextBox();
        private readonly PasswordBox passwordBox = new PasswordBox { Visibility = Visibility.Collapsed };
        private readonly TextBlock hint = new TextBlock { IsHitTestVisible = false, Foreground = Brushes.Gray, Margin = new Thickness(4, 2, 0, 0) };

        public HintedTextBox()
        {
            Children.Add(textBox);
            Children.Add(passwordBox);
            Children.Add(hint);
            textBox.TextChanged += (sender, e) => OnTextChanged();
            passwordBox.PasswordChanged += (sender, e) => OnTextChanged();
            TextObservable = ObservableProperty.Create(
                getter: () => Dispatcher.Invoke(() => Text),
                setter: value => Dispatcher.Invoke(() => Text = value),
                subscribe: h => TextChanged += h,
                unsubscribe: h => TextChanged -= h);
        }

        public event System.EventHandler TextChanged;

        public string Hint
        {
            get => hint.Text;
            set => hint.Text = value;
        }

        public bool IsPassword
        {
            get => passwordBox.Visibility == Visibility.Visible;
            set
            {
                passwordBox.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                textBox.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string Text
        {
            get => IsPassword ? passwordBox.Password : textBox.Text;
            set
            {
                if (IsPassword) passwordBox.Password = value ?? string.Empty;
                else textBox.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// True while nothing is typed, that is while the hint shows.
        /// </summary>
        public bool IsDefault => string.IsNullOrEmpty(Text);

        public IObservableProperty<string> TextObservable { get; }

        public void FocusText()
        {
            if (IsPassword) passwordBox.Focus();
            else textBox.Focus();
        }

        private void OnTextChanged()
        {
            hint.Visibility = IsDefault ? Visibility.Visible : Visibility.Collapsed;
            TextChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
