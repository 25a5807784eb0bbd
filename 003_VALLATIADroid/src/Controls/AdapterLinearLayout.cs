using Android.Content;
using Android.Database;
using Android.Util;
using Android.Widget;

namespace VALLATIA.Droid.Controls
{
	/// <summary>
	/// A linear layout that shows one child per item of its adapter, all of them, and builds them
	/// again when the adapter reports a change.
	/// </summary>
	public sealed class AdapterLinearLayout : LinearLayout
	{
		private readonly Observer observer;
		private BaseAdapter adapter;

		public AdapterLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			observer = new Observer(this);
		}

		public BaseAdapter Adapter
		{
			get => adapter;
			set
			{
				adapter?.UnregisterDataSetObserver(observer);
				adapter = value;
				adapter?.RegisterDataSetObserver(observer);
				Refresh();
			}
		}

		private void Refresh()
		{
			RemoveAllViews();
			for (var i = 0; i < (adapter?.Count ?? 0); i++)
				AddView(adapter.GetView(i, null, this));
		}

		private sealed class Observer : DataSetObserver
		{
			private readonly AdapterLinearLayout layout;

			public Observer(AdapterLinearLayout layout)
			{
				this.layout = layout;
			}

			public override void OnChanged() => layout.Refresh();
		}
	}
}
