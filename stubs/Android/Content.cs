// Stand-in for Android.Content and Android.Content.Res of Xamarin.Android: intents, broadcasts, services and resources read from the app's Resources/ and Assets/ folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Hardware.Usb;
using Android.OS;
using Android.Util;
using Android.Views.InputMethods;

namespace Android
{
	/// <summary>The framework ids the app names.</summary>
	public sealed class Resource
	{
		public sealed class Id { public const int Content = 16908290, Text1 = 16908308; }
		public sealed class Layout { public const int SimpleSpinnerItem = 17367048; }
		public sealed class Attribute { public const int TextAppearanceMedium = 16842817, ProgressBarStyle = 16842871, ProgressBarStyleHorizontal = 16842872, ProgressBarStyleLarge = 16842874; }
	}
}

namespace Android.Content
{
	[Flags] public enum Bind { None = 0, AutoCreate = 1 }
	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public abstract class Context : Java.Lang.Object
	{
		public const string UsbService = "usb", InputMethodService = "input_method";
		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
		static readonly Dictionary<string, Intent> sticky = new Dictionary<string, Intent>();
		static List<Type> manifestReceivers;

		public virtual Resources Resources => Resources.App;
		public virtual AssetManager Assets => AssetManager.App;
		public virtual Resources.Theme Theme => Resources.App.AppTheme;
		public virtual Context ApplicationContext => Application.Context;
		public virtual string PackageName => ResourceTable.Package;
		/// <summary>The app's private files: the folder "files" beside the app's assembly, kept between runs.</summary>
		public virtual Java.IO.File FilesDir => new Java.IO.File(Directory.CreateDirectory(System.IO.Path.Combine(ResourceTable.AppDir, "files")).FullName);
		public string GetString(int resId) => Resources.GetString(resId);
		public int GetColor(int id) => Resources.GetColor(id);

		public virtual Java.Lang.Object GetSystemService(string name) =>
			name == UsbService ? UsbManager.Instance : name == InputMethodService ? (Java.Lang.Object)InputMethodManager.Instance : null;

		/// <summary>Nothing else can be opened here, so the request is shown to the host.</summary>
		public virtual void StartActivity(Intent intent) => Host.HostLog.Note("start activity: " + intent);
		public virtual ComponentName StartService(Intent service) => Service.Start(service);
		public virtual bool StopService(Intent service) => Service.Stop(service);
		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Service.BindTo(service, conn, flags);
		public virtual void UnbindService(IServiceConnection conn) => Service.Unbind(conn);

		/// <summary>Returns the last sticky broadcast matching the filter, like Android.</summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers)
			{
				if (receiver != null) receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
				return filter.Actions.Select(a => sticky.TryGetValue(a, out var i) ? i : null).FirstOrDefault(i => i != null);
			}
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (receivers) receivers.RemoveAll(p => p.Key == receiver);
		}

		public virtual void SendStickyBroadcast(Intent intent)
		{
			lock (receivers) sticky[intent.Action] = intent;
			SendBroadcast(intent);
		}

		/// <summary>Reaches the registered receivers and those the app declares with [BroadcastReceiver] and [IntentFilter].</summary>
		public virtual void SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> targets;
			lock (receivers)
			{
				targets = receivers.Where(p => p.Value.HasAction(intent.Action)).Select(p => p.Key).ToList();
				manifestReceivers = manifestReceivers ?? AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.IsDefined(typeof(BroadcastReceiverAttribute), false)).ToList();
			}
			targets.AddRange(manifestReceivers.Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
				.Select(t => (BroadcastReceiver)Activator.CreateInstance(t, true)));
			foreach (var r in targets) Host.MainLoop.Instance.Enqueue(() => r.OnReceive(Application.Context, intent));
		}

		internal static IEnumerable<Type> AppTypes() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !a.GlobalAssemblyCache).SelectMany(a =>
		{
			try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		});
	}

	public class ContextWrapper : Context
	{
		public virtual Context BaseContext => Application.Context;
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public interface IServiceConnection : Runtime.IJavaObject
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public string PackageName { get; }
		public string ClassName { get; }
		public override string ToString() => $"ComponentInfo{{{PackageName}/{ClassName}}}";
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> Actions = new List<string>();
		public IntentFilter() { }
		public IntentFilter(string action) { AddAction(action); }
		public void AddAction(string action) => Actions.Add(action);
		public bool HasAction(string action) => Actions.Contains(action);
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW";
		Bundle extras;

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Net.Uri uri) : this(action) { Data = uri; }
		public Intent(Context packageContext, Type type) { ComponentType = type; }

		internal Type ComponentType { get; }
		public string Action { get; set; }
		public Net.Uri Data { get; set; }
		public Bundle Extras => extras;
		public Intent SetData(Net.Uri data) { Data = data; return this; }
		public Intent PutExtras(Bundle extras) { foreach (var p in extras?.Values ?? new Dictionary<string, object>()) Put(p.Key, p.Value); return this; }
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, IParcelable value) => Put(name, value);
		public bool HasExtra(string name) => extras?.ContainsKey(name) == true;
		public string GetStringExtra(string name) => extras?.GetString(name);
		public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
		public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
		public Java.Lang.Object GetParcelableExtra(string name) => extras?.Get<Java.Lang.Object>(name, null);
		public override string ToString() => $"Intent {{ act={Action} dat={Data} cmp={ComponentType?.FullName} extras={string.Join(",", extras?.Values.Keys ?? Enumerable.Empty<string>())} }}";

		Intent Put(string name, object value)
		{
			(extras = extras ?? new Bundle()).Values[name] = value;
			return this;
		}
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources App = new Resources();
		internal readonly Theme AppTheme = new Theme();

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
		public string GetString(int id) => ResourceTable.Value(id, "string");
		public Color GetColor(int id) => Color.ParseColor(ResourceTable.Value(id, "color"));
		public Stream OpenRawResource(int id) => File.OpenRead(ResourceTable.File(id));

		/// <summary>dp and sp scale by the density, px is taken as it is.</summary>
		public float GetDimension(int id)
		{
			var m = System.Text.RegularExpressions.Regex.Match(ResourceTable.Value(id, "dimen"), @"^([-\d.]+)\s*(\w*)$");
			var n = float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
			return m.Groups[2].Value == "px" ? n : n * DisplayMetrics.Density;
		}

		public sealed class Theme : Java.Lang.Object
		{
			public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);
		}
	}

	/// <summary>Index i of a styleable array reads the XML attribute named by its Resource.Styleable.X_name constant.</summary>
	public sealed class TypedArray : Java.Lang.Object
	{
		readonly IAttributeSet set;
		readonly int[] attrs;
		internal TypedArray(IAttributeSet set, int[] attrs) { this.set = set; this.attrs = attrs; }
		public string GetString(int index) => set == null ? null : ResourceTable.Text(set.GetAttributeValue(null, ResourceTable.StyleableAttribute(attrs, index)));
		public bool GetBoolean(int index, bool defValue) => bool.TryParse(GetString(index), out var b) ? b : defValue;
		public int GetInt(int index, int defValue) => int.TryParse(GetString(index), out var i) ? i : defValue;
		public void Recycle() { }
	}

	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager App = new AssetManager();
		public Stream Open(string fileName) => File.OpenRead(System.IO.Path.Combine(ResourceTable.Dir, "Assets", fileName));
	}

	/// <summary>
	/// Reads the ids from the app's Resource class (found by its [assembly: ResourceDesigner(..., IsApplication = true)])
	/// and the files from Resources/ and Assets/ beside the app's assembly.
	/// </summary>
	internal static class ResourceTable
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static readonly Dictionary<int, XElement> xml = new Dictionary<int, XElement>();
		static Type designer;
		internal static string Dir, Package;

		static void Load()
		{
			lock (ids)
			{
				if (designer != null) return;
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
				{
					var attr = (Runtime.ResourceDesignerAttribute)Attribute.GetCustomAttribute(a, typeof(Runtime.ResourceDesignerAttribute));
					if (attr == null || !attr.IsApplication) continue;
					designer = a.GetType(attr.FullName, true);
					Dir = System.IO.Path.GetDirectoryName(a.Location);
					Package = designer.Namespace;
				}
				if (designer == null) throw new InvalidOperationException("No loaded assembly has [assembly: ResourceDesigner(..., IsApplication = true)]");
				foreach (var kind in designer.GetNestedTypes())
					foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
					{
						var id = (int)f.GetRawConstantValue();
						ids[kind.Name + "/" + f.Name] = id;
						if (kind.Name != "Styleable") names[id] = kind.Name + "/" + f.Name;
					}
				var dir = System.IO.Path.Combine(Dir, "Resources", "values");
				foreach (var file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
					foreach (var e in XDocument.Load(file).Root.Elements())
						values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
			}
		}

		internal static string AppDir
		{
			get { Load(); return Dir; }
		}

		static Exception NotFound(object what) => new Java.Lang.Exception("Resources$NotFoundException: " + what);

		/// <summary>"Id/name" for an app id, null for others.</summary>
		internal static string Name(int id)
		{
			Load();
			return names.TryGetValue(id, out var k) ? k : null;
		}

		internal static int Id(string kind, string name)
		{
			Load();
			return ids.TryGetValue(kind + "/" + name, out var id) ? id : throw NotFound(kind + "." + name);
		}

		internal static string Value(int id, string type)
		{
			var k = Name(id);
			return k != null && values.TryGetValue(type + k.Substring(k.IndexOf('/')), out var v) ? v : throw NotFound("0x" + id.ToString("x"));
		}

		internal static string File(int id)
		{
			var k = (Name(id) ?? throw NotFound("0x" + id.ToString("x"))).Split('/');
			var dir = System.IO.Path.Combine(Dir, "Resources", k[0].ToLowerInvariant());
			return (Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0]).FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == k[1]) ?? throw NotFound(k[0] + "." + k[1]);
		}

		internal static XElement Xml(int id)
		{
			lock (xml)
				return xml.TryGetValue(id, out var e) ? e : xml[id] = XDocument.Load(File(id)).Root;
		}

		/// <summary>"@+id/x", "@id/x" and "@android:id/x" to their ids.</summary>
		internal static int ResolveId(string value)
		{
			var name = value.Substring(value.IndexOf('/') + 1);
			if (!value.StartsWith("@android:")) return Id("Id", name);
			var f = typeof(Resource.Id).GetFields().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
			return f != null ? (int)f.GetRawConstantValue() : throw NotFound(value);
		}

		/// <summary>"@string/x" to its text, "@layout/x" and the like left for ResolveRef; plain text as it is.</summary>
		internal static string Text(string value) => value != null && value.StartsWith("@string/") ? Value(Id("String", value.Substring(8)), "string") : value;

		internal static int ResolveRef(string value, string kind) => Id(kind, value.Substring(value.IndexOf('/') + 1));

		internal static string StyleableAttribute(int[] attrs, int index)
		{
			Load();
			var styleable = designer.GetNestedType("Styleable");
			var prefix = styleable.GetFields(BindingFlags.Public | BindingFlags.Static).First(f => !f.IsLiteral && ReferenceEquals(f.GetValue(null), attrs)).Name + "_";
			return styleable.GetFields(BindingFlags.Public | BindingFlags.Static).First(f => f.IsLiteral && f.Name.StartsWith(prefix) && (int)f.GetRawConstantValue() == index).Name.Substring(prefix.Length);
		}
	}

	internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		readonly XElement element;
		internal XmlAttributeSet(XElement element) { this.element = element; }
		public string GetAttributeValue(string @namespace, string name) =>
			element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && (@namespace == null || a.Name.NamespaceName == @namespace))?.Value;
	}
}
