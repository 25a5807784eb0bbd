using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.DroidLibrary.Controls.My
{
	/// <summary>
	/// A list view of models: one row per item, inflated from the layout and filled by the bind
	/// action; a tapped row becomes the selected index.
	/// </summary>
	public sealed class MyListView<T> : MyView<ListView>, IListView<T>
	{
		private readonly Adapter adapter;
		private readonly IObservableProperty<IReadOnlyList<T>> readOnlyItems;
		private List<T> items = new List<T>();

		public MyListView(ListView control, int layoutId, Action<T, View> bind) : base(control)
		{
			adapter = new Adapter(this, layoutId, bind);
			control.Adapter = adapter;
			control.ItemClick += (sender, e) => SelectedIndex.Value = e.Position;
			Items = ObservableProperty.Create(() => items, SetItems, h => ItemsChanged += h, h => ItemsChanged -= h);
			readOnlyItems = ObservableProperty.Create<IReadOnlyList<T>>(() => items, value => SetItems(value as List<T> ?? value?.ToList()), h => ItemsChanged += h, h => ItemsChanged -= h);
		}

		private event EventHandler ItemsChanged;

		public IObservableProperty<List<T>> Items { get; }

		public IObservableProperty<int> SelectedIndex { get; } = new ObservableProperty<int>(-1);

		IObservableProperty<IReadOnlyList<T>> IListView<T>.Items => readOnlyItems;

		private void SetItems(List<T> value)
		{
			items = value ?? new List<T>();
			ViewExtensions.RunOnUi(adapter.NotifyDataSetChanged);
			ItemsChanged?.Invoke(this, EventArgs.Empty);
		}

		private sealed class Adapter : BaseAdapter
		{
			private readonly MyListView<T> owner;
			private readonly int layoutId;
			private readonly Action<T, View> bind;

			public Adapter(MyListView<T> owner, int layoutId, Action<T, View> bind)
			{
				this.owner = owner;
				this.layoutId = layoutId;
				this.bind = bind ?? throw new ArgumentNullException(nameof(bind));
			}

			public override int Count => owner.items.Count;

			public override Java.Lang.Object GetItem(int position) => owner.items[position]?.ToString();

			public override long GetItemId(int position) => position;

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var view = convertView ?? LayoutInflater.From(parent.Context).Inflate(layoutId, parent, false);
				bind(owner.items[position], view);
				return view;
			}
		}
	}
}
