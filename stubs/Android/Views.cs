// Stand-in for Android.Views, Android.Views.InputMethods and AndroidX.Core.View of Xamarin.Android: views hold their state in memory; LayoutInflater and MenuInflater build them from the app's XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public interface IViewParent : IJavaObject { }
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	[Flags] public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }
	[Flags] public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, AdjustResize = 16, AdjustPan = 32 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	public sealed class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action) { Action = action; }
		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked => Action;
	}

	public class View : Java.Lang.Object
	{
		public const int NoId = -1;
		internal static View Focused;
		static readonly IBinder windowToken = new OS.Binder();
		IOnClickListener clickListener;
		EventHandler click;

		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }

		public Context Context { get; }
		public Resources Resources => Context?.Resources;
		public int Id { get; set; } = NoId;
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Clickable { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent { get; internal set; }
		public Drawable Background { get; set; }
		public IBinder WindowToken => windowToken;
		public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);
		public bool IsFocused => Focused == this;
		/// <summary>Nothing is laid out or measured here.</summary>
		public int MeasuredWidth => 0;
		public virtual int Baseline => -1;

		public event EventHandler<TouchEventArgs> Touch;

		/// <summary>Like Android, a view has one click listener: the Click event and SetOnClickListener replace each other.</summary>
		public event EventHandler Click
		{
			add { click += value; clickListener = null; Clickable = true; }
			remove { click -= value; }
		}

		public void SetOnClickListener(IOnClickListener l)
		{
			clickListener = l;
			click = null;
			Clickable = true;
		}

		public void SetPadding(int left, int top, int right, int bottom) { }
		public bool RequestFocus() { Focused = this; return true; }
		public void ClearFocus() { if (Focused == this) Focused = null; }
		public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
		public void SetBackgroundResource(int resid) => Background = new Drawable();
		public void Invalidate() { }
		public bool Post(Action action) { MainLoop.Instance.Enqueue(action); return true; }
		public View FindViewById(int id) => Find(id);
		public T FindViewById<T>(int id) where T : View => Find(id) as T;
		internal virtual View Find(int id) => id == Id ? this : null;

		public virtual bool PerformClick()
		{
			if (clickListener != null) clickListener.OnClick(this);
			else if (click != null) click(this, EventArgs.Empty);
			else return false;
			return true;
		}

		/// <summary>A touch goes to the Touch handlers first; if they leave it unhandled, a release clicks an enabled view.</summary>
		public bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch != null && Enabled)
			{
				var args = new TouchEventArgs(true, e);
				Touch(this, args);
				if (args.Handled) return true;
			}
			return OnTouchEvent(e);
		}

		public virtual bool OnTouchEvent(MotionEvent e) => Enabled && e.Action == MotionEventActions.Up && PerformClick();

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		internal IEnumerable<View> Children => children;
		public int ChildCount => children.Count;
		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
		public void AddView(View child) => AddView(child, -1);
		public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
		public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			if (child.Parent != null) throw new Java.Lang.Exception("IllegalStateException: The specified child already has a parent.");
			child.LayoutParameters = @params;
			child.Parent = this;
			children.Insert(index < 0 || index > children.Count ? children.Count : index, child);
		}

		public void RemoveView(View view)
		{
			if (children.Remove(view)) view.Parent = null;
		}

		public void RemoveViewAt(int index) => RemoveView(children[index]);

		public void RemoveAllViews()
		{
			foreach (var c in children) c.Parent = null;
			children.Clear();
		}

		public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }
		protected virtual LayoutParams GenerateDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

		internal override View Find(int id) => id == Id ? this : children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1, WrapContent = -2;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
			}
		}
	}

	/// <summary>
	/// Builds views from Resources/layout/NAME.xml: plain element names are Android.Widget, Android.Views or Android.Webkit
	/// types, dotted names are looked up in the loaded assemblies and made with their (Context, IAttributeSet) constructor.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		LayoutInflater(Context context) { Context = context; }

		public Context Context { get; }
		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var e = ResourceTable.Xml(resource);
			if (e.Name.LocalName == "merge")
			{
				foreach (var c in e.Elements()) root.AddView(Create(c));
				return root;
			}
			var v = Create(e);
			if (root == null || !attachToRoot) return v;
			root.AddView(v);
			return root;
		}

		View Create(XElement e)
		{
			var attrs = new XmlAttributeSet(e);
			string A(string name) => attrs.GetAttributeValue(null, name);
			var v = New(e.Name.LocalName, attrs, e.HasElements);
			if (A("id") != null) v.Id = ResourceTable.ResolveId(A("id"));
			if (A("visibility") != null) v.Visibility = A("visibility") == "gone" ? ViewStates.Gone : A("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (A("enabled") != null) v.Enabled = A("enabled") != "false";
			if (A("tag") != null) v.Tag = ResourceTable.Text(A("tag"));
			if (v is TextView t && A("text") != null) t.Text = ResourceTable.Text(A("text"));
			if (v is TextView h && A("hint") != null) h.Hint = ResourceTable.Text(A("hint"));
			if (v is TextView pw && A("inputType")?.Contains("Password") == true) pw.TransformationMethod = new Text.Method.PasswordTransformationMethod();
			if (v is CompoundButton b && A("checked") != null) b.Checked = A("checked") == "true";
			if (v is LinearLayout l && A("orientation") == "vertical") l.Orientation = Orientation.Vertical;
			if (v is ViewGroup g) foreach (var c in e.Elements()) g.AddView(Create(c));
			return v;
		}

		View New(string name, IAttributeSet attrs, bool hasChildren)
		{
			Type t;
			lock (types)
				if (!types.TryGetValue(name, out t))
					types[name] = t = !name.Contains(".")
						? new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(p => typeof(View).Assembly.GetType(p + name)).FirstOrDefault(x => x != null)
						: AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null && typeof(View).IsAssignableFrom(x));
			if (t == null)
			{
				HostLog.Note($"layout: no view class {name}, a plain {(hasChildren ? "FrameLayout" : "View")} stands in");
				return hasChildren ? new FrameLayout(Context) : new View(Context);
			}
			try
			{
				var c = t.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
				return (View)(c != null ? c.Invoke(new object[] { Context, attrs }) : Activator.CreateInstance(t, Context));
			}
			catch (TargetInvocationException x)
			{
				ExceptionDispatchInfo.Capture(x.InnerException).Throw();
				throw;
			}
		}
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem FindItem(int id);
		int Size();
		IMenuItem GetItem(int index);
		void Clear();
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		bool IsVisible { get; }
		View ActionView { get; }
		IMenuItem SetVisible(bool visible);
	}

	internal sealed class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem>();
		public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
		public int Size() => Items.Count;
		public IMenuItem GetItem(int index) => Items[index];
		public void Clear() => Items.Clear();
	}

	internal sealed class MenuItem : Java.Lang.Object, IMenuItem
	{
		internal MenuItem(int id, string title) { ItemId = id; Title = title; }
		internal readonly string Title;
		public int ItemId { get; }
		public bool IsVisible { get; private set; } = true;
		public View ActionView { get; internal set; }
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
	}

	/// <summary>Reads Resources/menu/NAME.xml: item id, title, visible and actionLayout.</summary>
	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;
		public MenuInflater(Context context) { this.context = context; }

		public void Inflate(int menuRes, IMenu menu)
		{
			foreach (var e in ResourceTable.Xml(menuRes).Descendants().Where(x => x.Name.LocalName == "item"))
			{
				string A(string name) => new XmlAttributeSet(e).GetAttributeValue(null, name);
				var item = new MenuItem(A("id") == null ? 0 : ResourceTable.ResolveId(A("id")), ResourceTable.Text(A("title")));
				item.SetVisible(A("visible") != "false");
				if (A("actionLayout") != null) item.ActionView = LayoutInflater.From(context).Inflate(ResourceTable.ResolveRef(A("actionLayout"), "Layout"), null, false);
				((Menu)menu).Items.Add(item);
			}
		}
	}

	public sealed class Window : Java.Lang.Object
	{
		internal readonly FrameLayout Root;
		internal SoftInput SoftInputMode;
		internal Window(Context context) { Root = new FrameLayout(context) { Id = Android.Resource.Id.Content }; }
		public View DecorView => Root;
		public View CurrentFocus => View.Focused;
		public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction { ImeNull = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	[Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }

	/// <summary>Keeps whether the keyboard is up; the host shows it when it types into a field.</summary>
	public sealed class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager();
		internal bool Shown;
		public bool IsActive => Shown;

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			if (windowToken == null || !Shown) return false;
			Shown = false;
			HostLog.Note("keyboard hidden");
			return true;
		}

		public bool ShowSoftInput(View view, ShowFlags flags) => Shown = true;
	}
}

namespace AndroidX.Core.View
{
	public static class MenuItemCompat
	{
		public static Android.Views.View GetActionView(Android.Views.IMenuItem item) => item.ActionView;
	}
}
