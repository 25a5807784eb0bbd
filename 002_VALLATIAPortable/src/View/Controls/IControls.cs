using System;
using System.Collections.Generic;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.View.Controls
{
	public interface IVisible
	{
		IObservableProperty<bool> Visible { get; }
	}

	public interface ITextControl : IControl
	{
		IObservableProperty<string> Text { get; }
	}

	/// <summary>
	/// A text input: Enter confirms, Next moves on to the following input.
	/// </summary>
	public interface ITextBox : ITextControl
	{
		event EventHandler Enter;
		event EventHandler Next;
	}

	public interface IEditableControl : IControl, IEditable
	{
	}

	public interface IEditableLabel : ITextBox, IEditable
	{
	}

	public interface ILabel : ITextControl, IColorable, IMouse, IObservableControl<ILabel>
	{
		string Tag { get; }
	}

	/// <summary>
	/// A check box or radio button.
	/// </summary>
	public interface IToggleButton : IControl, IClickable
	{
		IObservableProperty<bool> IsChecked { get; }
	}

	public interface INumberPicker : IControl
	{
		event EventHandler ValueChanged;
		int MaxValue { set; }
		int MinValue { set; }
		int Value { get; set; }
	}

	public interface IProgressBar : IControl
	{
		/// <summary>
		/// Progress from 0 to 1.
		/// </summary>
		double Value { get; set; }
	}

	public interface IImage : IControl
	{
		IObservableProperty<byte[]> Blob { get; }
	}

	public interface IBrowser : IControl
	{
		void Navigate(string url);
	}

	public interface IListView<T> : IControl
	{
		IObservableProperty<IReadOnlyList<T>> Items { get; }
		IObservableProperty<int> SelectedIndex { get; }
	}

	/// <summary>
	/// The key position and code pickers of a Holden Commodore key.
	/// </summary>
	public interface IHoldenCommodoreData : IVisible
	{
		int Code { get; }
		IReadOnlyList<INumberPicker> KeyCodePickers { get; }
		INumberPicker KeyPositionPicker { get; }
		IToggleButton NewRadioButton { get; }
		IClickable OkButton { get; }
		IToggleButton OldRadioButton { get; }
		void Initialize(int initialKeyPosition, int initialCode);
	}
}
