// Stand-in for an Android device: one UI thread with its message loop, and a host that starts an app's activity and applies typed input to the views it shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Hardware.Usb;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;

namespace Android.Host
{
	/// <summary>The UI thread: its SynchronizationContext runs posted work one item at a time. Until it is started, work runs at once.</summary>
	internal sealed class MainLoop : SynchronizationContext
	{
		internal static readonly MainLoop Instance = new MainLoop();
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		Thread thread;
		volatile bool busy;
		long lastTicks;

		internal bool OnUiThread => thread == null || Thread.CurrentThread == thread;
		public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
		public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
		public override SynchronizationContext CreateCopy() => this;

		internal void Enqueue(Action action)
		{
			if (thread == null) action();
			else queue.Add(action);
		}

		internal void Invoke(Action action)
		{
			if (OnUiThread)
			{
				action();
				return;
			}
			Exception error = null;
			var done = new ManualResetEventSlim();
			queue.Add(() =>
			{
				try { action(); }
				catch (Exception e) { error = e; }
				finally { done.Set(); }
			});
			done.Wait();
			if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
		}

		internal void Start()
		{
			lock (queue)
			{
				if (thread != null) return;
				thread = new Thread(Loop) { IsBackground = true, Name = "main" };
				thread.Start();
			}
		}

		void Loop()
		{
			SetSynchronizationContext(this);
			foreach (var action in queue.GetConsumingEnumerable())
			{
				busy = true;
				try { action(); }
				catch (Exception e) { HostLog.Note("! " + e); }
				busy = false;
				Interlocked.Exchange(ref lastTicks, DateTime.UtcNow.Ticks);
			}
		}

		/// <summary>Returns once nothing has run for quietMs (async replies come back through Post), or after maxMs.</summary>
		internal void WaitIdle(int quietMs, int maxMs)
		{
			var sw = Stopwatch.StartNew();
			while (sw.ElapsedMilliseconds < maxMs && (busy || queue.Count > 0 || (DateTime.UtcNow.Ticks - Interlocked.Read(ref lastTicks)) / 10000 < quietMs)) Thread.Sleep(20);
		}
	}

	/// <summary>What the screen showed besides the views: toasts, dialogs, pages loaded, activities asked for, errors.</summary>
	internal static class HostLog
	{
		static readonly ConcurrentQueue<string> notes = new ConcurrentQueue<string>();
		internal static void Note(string note) => notes.Enqueue(note);

		internal static IEnumerable<string> Take()
		{
			while (notes.TryDequeue(out var note)) yield return note;
		}
	}

	/// <summary>
	/// Starts an activity as Android would (OnCreate, OnStart, OnResume, then the options menu) and applies commands to it:
	/// show, type ID TEXT, click ID [N], check ID, select ID INDEX|TEXT, ime ID [done|next], back, menu [ITEM], dialog positive|negative|neutral,
	/// usb attach|detach NAME [VENDOR PRODUCT], wait MS, quit. ID is a Resource.Id name. Each command returns the notes and the shown views.
	/// </summary>
	public static class ActivityHost
	{
		public static int QuietMs = 300, MaxWaitMs = 15000;
		public static Activity Activity { get; private set; }

		/// <summary>args: the app's assembly, then optionally the activity type (default: the one with [Activity(MainLauncher = true)]).</summary>
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: AndroidHost APP.dll [ACTIVITY-TYPE]  (commands on standard input)");
				return 2;
			}
			// A phone always has a locale: a shell without one (the invariant culture) gives en-US.
			if (CultureInfo.CurrentUICulture.Name == "")
				CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
					CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
			var path = Path.GetFullPath(args[0]);
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
			{
				var file = Path.Combine(Path.GetDirectoryName(path), new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(file) ? Assembly.LoadFrom(file) : null;
			};
			var app = Assembly.LoadFrom(path);
			var type = args.Length > 1 ? app.GetType(args[1], true) : Context.AppTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Start(type);
			Console.WriteLine(Report());
			string line;
			while (!Activity.IsDestroyed && (line = Console.ReadLine()) != null)
				if (line.Trim().Length > 0) Console.WriteLine(Execute(line));
			return 0;
		}

		public static Activity Start(Type activityType, Intent intent = null)
		{
			MainLoop.Instance.Start();
			MainLoop.Instance.Invoke(() =>
			{
				Activity = (Activity)Activator.CreateInstance(activityType);
				if (intent != null) Activity.Intent = intent;
				Activity.MoveTo(4);
			});
			MainLoop.Instance.WaitIdle(QuietMs, MaxWaitMs);
			return Activity;
		}

		public static string Execute(string command)
		{
			var p = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string Arg(int i) => p.Length > i ? p[i] : throw new ArgumentException($"{p[0]}: missing argument");
			try
			{
				switch (p[0])
				{
					case "show": break;
					case "wait": Thread.Sleep(int.Parse(Arg(1))); break;
					case "quit": MainLoop.Instance.Invoke(Activity.Finish); break;
					case "back": MainLoop.Instance.Invoke(Back); break;
					case "type": OnUi(() => Type(Find(Arg(1)), p.Length > 2 ? p[2] : "")); break;
					case "click": case "check": OnUi(() => Tap(Child(Find(Arg(1)), p.Length > 2 ? p[2] : null), p[0] == "check")); break;
					case "select": OnUi(() => Select(Find(Arg(1)), Arg(2))); break;
					case "ime": OnUi(() => Inner<TextView>(Find(Arg(1))).OnEditorAction(p.Length > 2 && p[2] == "next" ? ImeAction.Next : ImeAction.Done)); break;
					case "menu": if (p.Length > 1) OnUi(() => Menu(command.Trim().Substring(5))); break;
					case "dialog": OnUi(() => Dialog(Arg(1))); break;
					case "usb":
						var q = (p.Length > 2 ? p[2] : "").Split(' ');
						OnUi(() => UsbManager.Instance.Attach(new Hardware.Usb.UsbDevice(q[0], q.Length > 1 ? int.Parse(q[1]) : 0, q.Length > 2 ? int.Parse(q[2]) : 0), Arg(1) == "attach"));
						break;
					default: return $"? unknown command {p[0]}";
				}
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				HostLog.Note("? " + e.Message);
			}
			MainLoop.Instance.WaitIdle(QuietMs, MaxWaitMs);
			return Report();
		}

		static void OnUi(Action action) => MainLoop.Instance.Invoke(action);

		/// <summary>The notes since the last report, then the title, the shown views (gone ones left out), the menu and the open dialogs.</summary>
		public static string Report()
		{
			var sb = new StringBuilder();
			MainLoop.Instance.Invoke(() =>
			{
				foreach (var n in HostLog.Take()) sb.AppendLine("* " + n);
				if (Activity.IsDestroyed) { sb.AppendLine("(activity destroyed)"); return; }
				sb.AppendLine($"== {Activity.Title} ==");
				Dump(sb, Activity.Window.DecorView, 0);
				var items = Activity.OptionsMenu.Items.Where(i => i.IsVisible).Select(i => $"{i.Title} #{IdName(i.ItemId)}").ToList();
				if (items.Count > 0) sb.AppendLine("menu: " + string.Join(", ", items));
				foreach (var d in AlertDialog.Showing) sb.AppendLine($"dialog: {d.TitleText} | {d.MessageText} | {string.Join(" / ", d.Buttons.Select(b => $"{(DialogButtonType)b.Key}: {b.Value.Text}"))}");
			});
			return sb.ToString().TrimEnd();
		}

		static string IdName(int id) => ResourceTable.Name(id)?.Substring(3);

		static void Dump(StringBuilder sb, View v, int depth)
		{
			if (v.Visibility == ViewStates.Gone) return;
			var id = v.Id > 0 ? IdName(v.Id) : null;
			var line = id != null || !(v is ViewGroup) || v is Spinner;
			if (line)
			{
				sb.Append(' ', depth * 2).Append(v.GetType().Name);
				if (id != null) sb.Append(" #").Append(id);
				if (v is TextView t) sb.Append(" \"").Append(t.TransformationMethod is PasswordTransformationMethod ? new string('*', t.Text.Length) : t.Text).Append('"');
				if (v is TextView h && h.Text.Length == 0 && h.Hint != null) sb.Append(" (hint: ").Append(h.Hint).Append(')');
				if (v is CompoundButton c) sb.Append(c.Checked ? " [x]" : " [ ]");
				if (v is Spinner s) sb.Append(" <").Append(string.Join("|", Enumerable.Range(0, s.Adapter?.Count ?? 0).Select(i => (i == s.SelectedItemPosition ? "*" : "") + s.Adapter.GetItem(i)))).Append('>');
				if (v is ProgressBar pb) sb.Append(' ').Append(pb.Progress).Append('%');
				if (v is WebView w) sb.Append(" url=").Append(w.Data != null ? "(html)" : w.Url);
				if (!v.Enabled) sb.Append(" (disabled)");
				if (v.Visibility == ViewStates.Invisible) sb.Append(" (invisible)");
				if (v.IsFocused) sb.Append(" (focus)");
				sb.AppendLine();
			}
			if (v is ViewGroup g && !(v is Spinner) && !(v is WebView))
				foreach (var child in g.Children.ToList()) Dump(sb, child, line ? depth + 1 : depth);
		}

		static IEnumerable<View> All(View v) => new[] { v }.Concat(v is ViewGroup g ? g.Children.ToList().SelectMany(All) : Enumerable.Empty<View>());

		/// <summary>The shown view with that id, else the first one.</summary>
		static View Find(string name)
		{
			var id = ResourceTable.Id("Id", name);
			var all = All(Activity.Window.DecorView).Where(v => v.Id == id).ToList();
			return all.FirstOrDefault(v => v.IsShown) ?? all.FirstOrDefault() ?? throw new ArgumentException($"no view #{name} on screen");
		}

		/// <summary>"click ID N" clicks the Nth child (from 0) of the view, e.g. a row of a list.</summary>
		static View Child(View v, string n) => n == null ? v : (v as ViewGroup)?.GetChildAt(int.Parse(n)) ?? throw new ArgumentException($"#{IdName(v.Id)} has no child {n}");

		/// <summary>The view itself if it is a T, else its first such descendant (an EditableLabel's EditText...).</summary>
		static T Inner<T>(View v) where T : View => v as T ?? All(v).OfType<T>().FirstOrDefault(x => x.IsShown) ?? throw new ArgumentException($"#{IdName(v.Id)} holds no {typeof(T).Name}");

		static void Type(View v, string text)
		{
			var t = Inner<EditText>(v);
			if (!t.IsShown || !t.Enabled) throw new ArgumentException($"#{IdName(v.Id)} cannot take input now");
			t.RequestFocus();
			InputMethodManager.Instance.Shown = true;
			t.Text = text;
		}

		static void Tap(View v, bool checkable)
		{
			if (checkable) v = Inner<CompoundButton>(v);
			if (!v.IsShown) throw new ArgumentException($"#{IdName(v.Id)} is not shown");
			v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down));
			if (v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up))) return;
			for (var child = v; child.Parent is View parent; child = parent)
				if (parent is AdapterView a && a.PerformItemClick(child, a.Children.ToList().IndexOf(child), a.Children.ToList().IndexOf(child))) return;
			HostLog.Note($"#{IdName(v.Id)} took no click" + (v.Enabled ? "" : " (disabled)"));
		}

		static void Select(View v, string value)
		{
			var s = Inner<Spinner>(v);
			var n = s.Adapter?.Count ?? 0;
			var i = int.TryParse(value, out var k) ? k : Enumerable.Range(0, n).Where(x => s.Adapter.GetItem(x).ToString() == value).DefaultIfEmpty(-1).First();
			if (i < 0 || i >= n || !s.Enabled || !s.IsShown) throw new ArgumentException($"cannot select {value} in #{IdName(v.Id)}");
			s.SetSelection(i);
		}

		static void Back()
		{
			var dialog = AlertDialog.Showing.LastOrDefault();
			if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); }
			else if (!InputMethodManager.Instance.HideSoftInputFromWindow(Activity.Window.DecorView.WindowToken, 0)) Activity.OnBackPressed();
		}

		static void Menu(string item)
		{
			var found = Activity.OptionsMenu.Items.FirstOrDefault(i => i.IsVisible && (IdName(i.ItemId) == item || i.Title == item)) ?? throw new ArgumentException($"no menu item {item}");
			Activity.OnMenuItemSelected(0, found);
		}

		static void Dialog(string which)
		{
			var d = AlertDialog.Showing.LastOrDefault() ?? throw new ArgumentException("no dialog");
			var type = (DialogButtonType)Enum.Parse(typeof(DialogButtonType), which, true);
			(d.GetButton((int)type) ?? throw new ArgumentException($"the dialog has no {which} button")).PerformClick();
		}
	}
}
