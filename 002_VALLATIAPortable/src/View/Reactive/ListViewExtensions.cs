/*
 * Combines a list view's selected index and items into the selected item, yielding default when
 * the index is out of range, such as -1 or Count.
 */
using System;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Portable.View.Reactive
{
	internal static class ListViewExtensions
	{
		public static IObservable<T> SelectedKeyObservable<T>(this IListView<T> listView) =>
			listView.SelectedIndex.CombineLatest(listView.Items, (index, items) =>
			{
				if (index < 0 || index >= items.Count) return default;
				return items[index];
			});
	}
}
