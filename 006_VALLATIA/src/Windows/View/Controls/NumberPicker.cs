using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// A whole number between <see cref="MinValue"/> and <see cref="MaxValue"/>, changed with an up
    /// and a down button.
    /// </summary>
    public class NumberPicker : StackPanel
    {
        private readonly TextBlock text = new TextBlock { HorizontalAlignment = System.Windows.HorizontalAlignment.Center };
        private int value;

        public NumberPicker()
        {
            var up = new RepeatButton { Content = "+" };
            var down = new RepeatButton { Content = "-" };
            up.Click += (sender, e) => Value = value + 1;
            down.Click += (sender, e) => Value = value - 1;
            Children.Add(up);
            Children.Add(text);
            Children.Add(down);
            text.Text = "0";
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; } = 9;

        /// <summary>
        /// Kept within the range; a change raises <see cref="ValueChanged"/>.
        /// </summary>
        public int Value
        {
            get => value;
            set
            {
                var v = Math.Max(MinValue, Math.Min(MaxValue, value));
                if (v == this.value) return;
                this.value = v;
                Dispatcher.Invoke(() => text.Text = v.ToString());
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;
    }
}
