using Android.Widget;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.DroidLibrary.Controls.My
{
	public sealed class MyCheckBox : MyTextView<CheckBox>, ICheckBox
	{
		public MyCheckBox(CheckBox control) : base(control)
		{
			IsChecked = Property<bool, CompoundButton.CheckedChangeEventArgs>(() => Control.Checked, value => Control.Checked = value, h => Control.CheckedChange += h, h => Control.CheckedChange -= h);
		}

		public IObservableProperty<bool> IsChecked { get; }
	}
}
