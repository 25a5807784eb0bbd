/*
 * Turns a list view's latest selected index and item list into the selected item, yielding
 * default(T) when the index is negative or past the end.
 */
namespace VALLATIA.Shared.View.Reactive
{
	using VALLATIA.Portable.View.Controls;
	using VALLATIA.Portable.View.Reactive;
	using System;

	internal static class ListViewExtensions
	{
		public static IObservable<T> SelectedKeyObservable<T>(this IListView<T> listView)
			=> listView.SelectedIndex.CombineLatest(
				listView.Items,
				(index, items) =>
					index < 0 || index >= items.Count
						? default(T)
						: items[index]);
	}
}
