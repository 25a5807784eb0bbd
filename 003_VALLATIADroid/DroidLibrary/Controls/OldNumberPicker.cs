using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace VALLATIA.DroidLibrary.Controls
{
	/// <summary>
	/// The old number picker: a plus button, the value (which can be typed) and a minus button. The
	/// value stays between MinValue and MaxValue; ValueChanged is raised when it changes.
	/// </summary>
	public sealed class OldNumberPicker : LinearLayout
	{
		private readonly EditText text;
		private int minValue, maxValue = 9, value;

		public OldNumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = Orientation.Vertical;
			var plus = new Button(context) { Text = "+" };
			var minus = new Button(context) { Text = "-" };
			text = new EditText(context) { Text = "0", InputType = InputTypes.ClassNumber };
			plus.Click += (sender, e) => Value = value + 1;
			minus.Click += (sender, e) => Value = value - 1;
			text.TextChanged += (sender, e) =>
			{
				if (int.TryParse(text.Text, out var typed) && typed != value)
					Value = typed;
			};
			AddView(plus);
			AddView(text);
			AddView(minus);
		}

		public event EventHandler ValueChanged;

		public int MinValue
		{
			get => minValue;
			set
			{
				minValue = value;
				Value = this.value;
			}
		}

		public int MaxValue
		{
			get => maxValue;
			set
			{
				maxValue = value;
				Value = this.value;
			}
		}

		public int Value
		{
			get => value;
			set
			{
				var next = Math.Max(minValue, Math.Min(maxValue, value));
				var changed = next != this.value;
				this.value = next;
				if (text.Text != next.ToString())
					text.Text = next.ToString();
				if (changed)
					ValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
