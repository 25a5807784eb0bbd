using System;
using System.Collections;
using System.Collections.Generic;
using Android.Views;
using VALLATIA.Droid.Controls;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.DroidLibrary.Controls.My
{
	/// <summary>
	/// A collection of row controllers shown by an <see cref="AdapterLinearLayout"/>.
	/// </summary>
	public class MyAdapterLinearLayout<TM, TC> : MyView<AdapterLinearLayout>, IControllerCollection<TM, TC> where TC : class, IControllerForModel<TM, View>
	{
		public MyAdapterLinearLayout(AdapterLinearLayout control, MyListAdapter<TM, TC> adapter) : base(control)
		{
			Adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
			control.Adapter = adapter;
		}

		public MyListAdapter<TM, TC> Adapter { get; }

		public int Count => Adapter.Count;

		public Comparison<TC> Comparer
		{
			set => Adapter.Comparer = value;
		}

		public void Add(TC controller) => Adapter.Add(controller);

		public void NotifyDataSetChanged() => Adapter.NotifyDataSetChanged();

		public void RemoveAll(IEnumerable<TC> toRemove) => Adapter.RemoveAll(toRemove);

		public IEnumerator<TC> GetEnumerator() => Adapter.Items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
