// Stand-in for Android.App of Xamarin.Android: activity and fragment lifecycles, fragment transactions, services, dialogs and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Application : ContextWrapper
	{
		static Application app;
		public static Context Context => app ?? (app = new Application());
		public static System.Threading.SynchronizationContext SynchronizationContext => MainLoop.Instance;
		public override Context BaseContext => this;
	}

	/// <summary>State: 0 none or destroyed, 2 created, 3 started, 4 resumed (as the fragment states).</summary>
	public class Activity : ContextWrapper
	{
		internal int State;
		internal readonly Menu OptionsMenu = new Menu();
		bool menuPending;

		public Activity()
		{
			FragmentManager = new FragmentManager(this, null);
			Window = new Window(this);
		}

		public Intent Intent { get; set; } = new Intent(Intent.ActionMain);
		public Window Window { get; }
		public FragmentManager FragmentManager { get; }
		public MenuInflater MenuInflater => new MenuInflater(this);
		public string Title { get; set; }
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get; private set; }
		public View CurrentFocus => Window.CurrentFocus;

		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		protected internal virtual void OnStart() { }
		protected internal virtual void OnResume() { }
		protected internal virtual void OnPause() { }
		protected internal virtual void OnStop() { }
		protected internal virtual void OnDestroy() { }
		public virtual void OnBackPressed() { if (!FragmentManager.PopBackStackImmediate()) Finish(); }
		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item) || FragmentManager.DispatchOptionsItemSelected(item);
		public View FindViewById(int id) => Window.DecorView.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

		/// <summary>The menu is rebuilt once, on the next turn of the loop.</summary>
		public void InvalidateOptionsMenu()
		{
			if (menuPending) return;
			menuPending = true;
			MainLoop.Instance.Enqueue(() =>
			{
				menuPending = false;
				OptionsMenu.Clear();
				if (IsDestroyed) return;
				OnCreateOptionsMenu(OptionsMenu);
				FragmentManager.DispatchCreateOptionsMenu(OptionsMenu, MenuInflater);
				OnPrepareOptionsMenu(OptionsMenu);
			});
		}

		public void SetContentView(int layoutResID)
		{
			Window.Root.RemoveAllViews();
			LayoutInflater.From(this).Inflate(layoutResID, Window.Root, true);
		}

		public void SetContentView(View view)
		{
			Window.Root.RemoveAllViews();
			Window.Root.AddView(view);
		}

		public void RunOnUiThread(Action action)
		{
			if (MainLoop.Instance.OnUiThread) action();
			else MainLoop.Instance.Enqueue(action);
		}

		public void Finish()
		{
			if (IsFinishing) return;
			IsFinishing = true;
			MainLoop.Instance.Enqueue(() => MoveTo(0));
		}

		/// <summary>Makes the lifecycle calls from the current state to target; the fragments follow.</summary>
		internal void MoveTo(int target)
		{
			while (State < target)
			{
				if (State == 0) { State = 2; OnCreate(null); }
				else if (State == 2) { State = 3; OnStart(); }
				else { State = 4; OnResume(); InvalidateOptionsMenu(); }
				FragmentManager.Dispatch(State);
			}
			while (State > target)
			{
				var next = State == 2 ? 0 : State - 1;
				FragmentManager.Dispatch(next);
				if (State == 4) OnPause();
				else if (State == 3) OnStop();
				else { OnDestroy(); IsDestroyed = true; }
				State = next;
			}
		}
	}

	/// <summary>State: 0 none, 1 created, 2 view created, 3 started, 4 resumed.</summary>
	public class Fragment : Java.Lang.Object
	{
		internal int State, ContainerId;
		FragmentManager child;
		bool hasMenu, menuVisible = true;

		public Activity Activity { get; internal set; }
		public Context Context => Activity;
		public Resources Resources => Activity?.Resources ?? throw new InvalidOperationException($"Fragment {this} not attached to a context.");
		public View View { get; private set; }
		public string Tag { get; internal set; }
		public Bundle Arguments { get; set; }
		public FragmentManager FragmentManager { get; internal set; }
		public FragmentManager ChildFragmentManager => child ?? (child = new FragmentManager(null, this));
		public Fragment ParentFragment => FragmentManager?.Parent;
		public bool IsAdded => Activity != null && FragmentManager.Added.Contains(this);
		public bool IsResumed => State == 4;
		public bool HasOptionsMenu
		{
			get => hasMenu;
			set
			{
				if (hasMenu == value) return;
				hasMenu = value;
				if (IsAdded) Activity.InvalidateOptionsMenu();
			}
		}

		public virtual void SetMenuVisibility(bool menuVisible)
		{
			if (this.menuVisible == menuVisible) return;
			this.menuVisible = menuVisible;
			if (hasMenu && IsAdded) Activity.InvalidateOptionsMenu();
		}

		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		internal void MoveTo(int target)
		{
			for (; State < target; child?.Dispatch(State))
				switch (++State)
				{
					case 1: OnAttach(Activity); OnCreate(null); break;
					case 2:
						var container = FragmentManager.Container(ContainerId);
						View = OnCreateView(LayoutInflater.From(Activity), container, null);
						if (View != null)
						{
							container?.AddView(View);
							OnViewCreated(View, null);
						}
						OnActivityCreated(null);
						break;
					case 3: OnStart(); break;
					case 4: OnResume(); break;
				}
			while (State > target)
			{
				child?.Dispatch(State - 1);
				switch (State--)
				{
					case 4: OnPause(); break;
					case 3: OnStop(); break;
					case 2:
						OnDestroyView();
						(View?.Parent as ViewGroup)?.RemoveView(View);
						View = null;
						break;
					case 1: OnDestroy(); OnDetach(); break;
				}
			}
		}

		internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			if (hasMenu && menuVisible) OnCreateOptionsMenu(menu, inflater);
			child?.DispatchCreateOptionsMenu(menu, inflater);
		}

		internal bool DispatchOptionsItemSelected(IMenuItem item) => hasMenu && menuVisible && OnOptionsItemSelected(item) || child?.DispatchOptionsItemSelected(item) == true;
	}

	/// <summary>Transactions run on the next turn of the loop, or at ExecutePendingTransactions, as on Android.</summary>
	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity activity;
		internal readonly Fragment Parent;
		internal readonly List<Fragment> Added = new List<Fragment>();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
		readonly Stack<List<(bool add, Fragment f, int container)>> backStack = new Stack<List<(bool, Fragment, int)>>();

		internal FragmentManager(Activity activity, Fragment parent) { this.activity = activity; Parent = parent; }

		internal Activity Activity => Parent?.Activity ?? activity;
		int State => Parent?.State ?? activity.State;
		public IList<Fragment> Fragments => Added.ToList();
		public int BackStackEntryCount => backStack.Count;
		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
		public Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.ContainerId == id);
		public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);
		public void PopBackStack() => MainLoop.Instance.Enqueue(() => PopBackStackImmediate());

		public bool PopBackStackImmediate()
		{
			ExecutePendingTransactions();
			if (backStack.Count == 0) return false;
			foreach (var op in backStack.Pop().AsEnumerable().Reverse()) Apply(!op.add, op.f, op.container, false);
			return true;
		}

		public bool ExecutePendingTransactions()
		{
			var any = pending.Count > 0;
			for (; pending.Count > 0; pending.RemoveAt(0)) pending[0].Execute();
			return any;
		}

		internal void Enqueue(FragmentTransaction t)
		{
			pending.Add(t);
			MainLoop.Instance.Enqueue(() => ExecutePendingTransactions());
		}

		internal void Push(List<(bool, Fragment, int)> record) => backStack.Push(record);
		internal ViewGroup Container(int id) => id == 0 ? null : (Parent != null ? Parent.View : Activity.Window.DecorView)?.FindViewById(id) as ViewGroup;
		internal void Dispatch(int state) { foreach (var f in Added.ToList()) f.MoveTo(state); }
		internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater) { foreach (var f in Added.ToList()) f.DispatchCreateOptionsMenu(menu, inflater); }
		internal bool DispatchOptionsItemSelected(IMenuItem item) => Added.ToList().Any(f => f.DispatchOptionsItemSelected(item));

		/// <summary>A fragment removed for the back stack keeps its instance and loses its view.</summary>
		internal void Apply(bool add, Fragment f, int container, bool keep)
		{
			if (add)
			{
				f.ContainerId = container;
				f.Activity = Activity;
				f.FragmentManager = this;
				Added.Add(f);
				f.MoveTo(State);
			}
			else
			{
				Added.Remove(f);
				f.MoveTo(keep ? 1 : 0);
				if (!keep) f.Activity = null;
			}
			if (f.HasOptionsMenu) Activity?.InvalidateOptionsMenu();
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<(char kind, int container, Fragment f, string tag)> ops = new List<(char, int, Fragment, string)>();
		bool backStack;

		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag = null) => Op('a', containerViewId, fragment, tag);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag = null) => Op('r', containerViewId, fragment, tag);
		public FragmentTransaction Remove(Fragment fragment) => Op('d', 0, fragment, null);
		public FragmentTransaction AddToBackStack(string name) { backStack = true; return this; }
		public int Commit() { manager.Enqueue(this); return 0; }
		public int CommitAllowingStateLoss() => Commit();
		FragmentTransaction Op(char kind, int container, Fragment f, string tag) { ops.Add((kind, container, f, tag)); return this; }

		internal void Execute()
		{
			var record = new List<(bool, Fragment, int)>();
			foreach (var (kind, container, f, tag) in ops)
			{
				foreach (var old in kind == 'd' ? new List<Fragment> { f } : manager.Added.Where(x => kind == 'r' && x.ContainerId == container).ToList())
				{
					record.Add((false, old, old.ContainerId));
					manager.Apply(false, old, old.ContainerId, backStack);
				}
				if (kind == 'd') continue;
				f.Tag = tag;
				record.Add((true, f, container));
				manager.Apply(true, f, container, false);
			}
			if (backStack) manager.Push(record);
		}
	}

	public enum StartCommandResult { Sticky = 1, NotSticky = 2 }
	[Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	/// <summary>One instance per class, made at the first start or bind, destroyed when neither holds it.</summary>
	public abstract class Service : ContextWrapper
	{
		static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
		readonly List<IServiceConnection> connections = new List<IServiceConnection>();
		bool started;
		IBinder binder;
		Intent bindIntent;

		public virtual void OnCreate() { }
		public virtual void OnDestroy() { }
		public abstract IBinder OnBind(Intent intent);
		public virtual bool OnUnbind(Intent intent) => false;
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public void StopSelf() => Stop(GetType());
		static ComponentName Name(Type type) => new ComponentName(Application.Context.PackageName, type.FullName);
		internal static bool Stop(Intent intent) => Stop(intent.ComponentType);

		static Service Obtain(Type type, bool create)
		{
			if (running.TryGetValue(type, out var s) || !create) return s;
			running[type] = s = (Service)Activator.CreateInstance(type);
			s.OnCreate();
			return s;
		}

		internal static ComponentName Start(Intent intent)
		{
			var s = Obtain(intent.ComponentType, true);
			s.started = true;
			s.OnStartCommand(intent, 0, 1);
			return Name(intent.ComponentType);
		}

		static bool Stop(Type type)
		{
			if (!running.TryGetValue(type, out var s)) return false;
			s.started = false;
			s.DestroyIfUnused();
			return true;
		}

		internal static bool BindTo(Intent intent, IServiceConnection conn, Bind flags)
		{
			var s = Obtain(intent.ComponentType, flags.HasFlag(Bind.AutoCreate));
			if (s == null) return false;
			s.connections.Add(conn);
			s.bindIntent = intent;
			var b = s.binder ?? (s.binder = s.OnBind(intent));
			MainLoop.Instance.Enqueue(() => conn.OnServiceConnected(Name(intent.ComponentType), b));
			return true;
		}

		internal static void Unbind(IServiceConnection conn)
		{
			var s = running.Values.FirstOrDefault(x => x.connections.Remove(conn));
			if (s == null || s.connections.Count > 0) return;
			s.OnUnbind(s.bindIntent);
			s.binder = null;
			s.DestroyIfUnused();
		}

		void DestroyIfUnused()
		{
			if (started || connections.Count > 0) return;
			running.Remove(GetType());
			OnDestroy();
		}
	}

	/// <summary>Shown dialogs are listed for the host, which presses their buttons.</summary>
	public class AlertDialog : Java.Lang.Object
	{
		internal static readonly List<AlertDialog> Showing = new List<AlertDialog>();
		internal readonly SortedDictionary<int, Button> Buttons = new SortedDictionary<int, Button>();
		readonly Context context;
		internal string TitleText, MessageText;
		internal bool Cancelable = true;

		AlertDialog(Context context) { this.context = context; }

		public event EventHandler DismissEvent, CancelEvent;
		public bool IsShowing => Showing.Contains(this);
		public Button GetButton(int whichButton) => Buttons.TryGetValue(whichButton, out var b) ? b : null;
		public void Show() { if (!IsShowing) Showing.Add(this); }
		public void Dismiss() { if (Showing.Remove(this)) DismissEvent?.Invoke(this, EventArgs.Empty); }
		public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }

		void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var b = Buttons[(int)which] = new Button(context) { Text = text };
			b.Click += (s, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs((int)which));
				Dismiss();
			};
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog d;
			public Builder(Context context) { d = new AlertDialog(context); }
			public Builder SetTitle(string title) { d.TitleText = title; return this; }
			public Builder SetMessage(string message) { d.MessageText = message; return this; }
			public Builder SetCancelable(bool cancelable) { d.Cancelable = cancelable; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.SetButton(DialogButtonType.Positive, text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { d.SetButton(DialogButtonType.Negative, text, handler); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { d.SetButton(DialogButtonType.Neutral, text, handler); return this; }
			public AlertDialog Create() => d;
			public AlertDialog Show() { d.Show(); return d; }
		}
	}

	[Flags] public enum PendingIntentFlags { Mutable = 33554432, Immutable = 67108864, UpdateCurrent = 134217728 }

	public sealed class PendingIntent : Java.Lang.Object
	{
		readonly Context context;
		readonly Intent intent;
		PendingIntent(Context context, Intent intent) { this.context = context; this.intent = intent; }
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);
		internal void Send(Intent fillIn) => context.SendBroadcast(new Intent(intent.Action).PutExtras(intent.Extras).PutExtras(fillIn.Extras));
	}

	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute { public string Name { get; set; } public bool Exported { get; set; } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute { public string Name { get; set; } public bool Exported { get; set; } public bool Enabled { get; set; } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute(string name) { Name = name; }
		public string Name { get; }
		public string Resource { get; set; }
	}
}
