using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;

namespace VALLATIA.DroidLibrary.Fragments
{
	/// <summary>
	/// A page of tabs over child pages, as a view pager keeping all of them: the layout named by
	/// <see cref="TabsID"/> gets a button per child, titled with it; the children are all added to
	/// the container named by <see cref="PagerID"/> and only the current one is shown.
	/// </summary>
	public abstract class TabbedFragment<T> : CrossFragment<T>
	{
		private readonly HashSet<int> disabledTabs = new HashSet<int>();
		private readonly List<Button> tabs = new List<Button>();
		private List<AutoFragment> children;

		/// <summary>
		/// Raised when another tab is shown, not when the first one is.
		/// </summary>
		public event EventHandler TabChanged;

		public int CurrentItem { get; private set; }

		protected abstract int PagerID { get; }

		protected abstract int TabsID { get; }

		/// <summary>
		/// A disabled tab cannot be picked by its button; it can still be shown by the Goto methods.
		/// </summary>
		public void EnableDisableTab(int index, bool enabled) => ViewExtensions.RunOnUi(() =>
		{
			if (enabled)
				disabledTabs.Remove(index);
			else
				disabledTabs.Add(index);
			if (index >= 0 && index < tabs.Count)
				tabs[index].Enabled = enabled;
		});

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			if (ChildFragmentManager.Fragments.Count == 0)
			{
				var transaction = ChildFragmentManager.BeginTransaction();
				foreach (var child in children)
					transaction.Add(PagerID, child);
				transaction.Commit();
				ChildFragmentManager.ExecutePendingTransactions();
			}
			View.Post(() => Show(CurrentItem));
		}

		/// <summary>
		/// The order of the children is the order of the tabs.
		/// </summary>
		protected abstract IEnumerable<AutoFragment> GetChildFragments();

		protected abstract T InnerOnPageCreate(View view);

		protected sealed override T OnPageCreate(View view)
		{
			children = children ?? GetChildFragments().ToList();
			var tabsView = view.FindViewById<ViewGroup>(TabsID);
			tabs.Clear();
			for (var i = 0; i < children.Count; i++)
			{
				var index = i;
				var tab = new Button(view.Context) { Text = children[i].Title, Enabled = !disabledTabs.Contains(i) };
				tab.Click += (sender, e) => Show(index);
				tabsView.AddView(tab);
				tabs.Add(tab);
			}
			return InnerOnPageCreate(view);
		}

		protected Task GotoTabAsync(int index)
		{
			ViewExtensions.RunOnUi(() => Show(index));
			return Task.CompletedTask;
		}

		protected Task GotoNextAsync() => GotoTabAsync(CurrentItem + 1);

		protected Task GotoPreviousAsync() => GotoTabAsync(CurrentItem - 1);

		private void Show(int index)
		{
			if (children == null || index < 0 || index >= children.Count)
				return;
			var changed = index != CurrentItem;
			CurrentItem = index;
			for (var i = 0; i < children.Count; i++)
				if (children[i].View != null)
					children[i].View.Visibility = i == index ? ViewStates.Visible : ViewStates.Gone;
			if (changed)
				TabChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
