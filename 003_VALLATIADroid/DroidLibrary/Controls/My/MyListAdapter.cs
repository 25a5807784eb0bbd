using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.DroidLibrary.Controls.My
{
	/// <summary>
	/// One row per controller: each row is inflated from the layout and bound by its controller.
	/// </summary>
	public class MyListAdapter<TM, TC> : BaseAdapter where TC : class, IControllerForModel<TM, View>
	{
		private readonly int layoutId;
		private Comparison<TC> comparer;

		public MyListAdapter(Context context, int layoutId)
		{
			Context = context ?? throw new ArgumentNullException(nameof(context));
			this.layoutId = layoutId;
		}

		public Context Context { get; }

		public List<TC> Items { get; } = new List<TC>();

		/// <summary>
		/// Write-only; the rows are sorted with it from now on.
		/// </summary>
		public Comparison<TC> Comparer
		{
			set
			{
				comparer = value;
				NotifyDataSetChanged();
			}
		}

		public override int Count => Items.Count;

		public void Add(TC controller)
		{
			Items.Add(controller);
			OnAdd(controller);
		}

		public virtual void Clear() => Items.Clear();

		public void RemoveAll(IEnumerable<TC> toRemove)
		{
			var removed = new HashSet<TC>(toRemove);
			Items.RemoveAll(removed.Contains);
		}

		public override Java.Lang.Object GetItem(int position) => null;

		public override long GetItemId(int position) => position;

		/// <summary>
		/// The row is bound on its own; how the binding ended goes to <see cref="CheckBindingAsync"/>.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? LayoutInflater.From(Context).Inflate(layoutId, parent, false);
			var controller = Items[position];
			LogExtensions.SafeCallAsync(async () => await CheckBindingAsync(await controller.BindAsync(view)));
			return view;
		}

		/// <summary>
		/// The rows are sorted and redrawn on the UI thread.
		/// </summary>
		public override void NotifyDataSetChanged() => ViewExtensions.RunOnUi(() =>
		{
			if (comparer != null)
				Items.Sort(comparer);
			base.NotifyDataSetChanged();
		});

		/// <summary>
		/// True when bound, null when cancelled, false when it failed (logged).
		/// </summary>
		protected virtual async Task<bool?> CheckBindingAsync(CancellableFallible<Unit> bound)
		{
			switch (bound)
			{
				case Success<Unit> _:
					return true;
				case Failed<Unit> failed:
					await Logger.E(failed.Code, failed.Error);
					return false;
				default:
					return null;
			}
		}

		protected virtual void OnAdd(TC value)
		{
		}
	}
}
