/*
 * UI control contracts for clicks, colour, highlighting, mouse presses and collections of
 * controllers bound to models.
 */
using System;

namespace VALLATIA.Portable.View.Controls
{
	public interface IClickable
	{
		event EventHandler Click;
		void CallClick();
	}

	public interface IColorable
	{
		/// <summary>
		/// Each channel, alpha included, is a byte from 0 to 255.
		/// </summary>
		void SetForegroundColor(byte a, byte r, byte g, byte b);
		void SetBackgroundColor(byte a, byte r, byte g, byte b);
	}

	public interface IControllerCollection<in TM, TC> : IControllerCollection, System.Collections.Generic.IEnumerable<TC> where TC : IControllerForModel<TM>
	{
		void Add(TC controller);
		new void NotifyDataSetChanged();
		int Count { get; }
		/// <summary>
		/// Comparer is set-only and takes a Comparison delegate returning negative, zero or
		/// positive.
		/// </summary>
		System.Comparison<TC> Comparer { set; }
		void RemoveAll(System.Collections.Generic.IEnumerable<TC> toRemove);
	}

	public interface IHighlightable
	{
		bool Highlighted { get; set; }
	}

	public interface IMouse : IClickable
	{
		event EventHandler MouseDown;
		event EventHandler MouseUp;
	}

	public interface IMutableControllerForModel<TM> : IControllerForModel<TM>
	{
		/// <summary>
		/// Redeclares Model with a setter, hiding the getter-only Model inherited from
		/// IControllerForModel.
		/// </summary>
		new TM Model { get; set; }
	}
}
