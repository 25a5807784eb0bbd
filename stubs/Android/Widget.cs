// Stand-in for Android.Widget and Android.Text of Xamarin.Android: widgets keep text, checked state, selection and adapter items in memory and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ToastLength { Short = 0, Long = 1 }
	public enum LayoutRules { Below = 3, AlignBottom = 8, AlignParentBottom = 12, CenterInParent = 13 }

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public Orientation Orientation { get; set; }
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}

	public class TableLayout : LinearLayout
	{
		public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
	}

	public class TableRow : LinearLayout
	{
		public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>Checking one of its radio buttons unchecks the others.</summary>
	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
		public int CheckedRadioButtonId => Children.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? NoId;

		internal void OnChildChecked(CompoundButton button)
		{
			if (!button.Checked) return;
			foreach (var r in Children.OfType<RadioButton>().Where(r => r != button && r.Checked).ToList()) r.Checked = false;
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

		/// <summary>Nothing is laid out here: the rules are not kept.</summary>
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public void AddRule(LayoutRules verb, int subject = -1) { }
		}
	}

	public class TextView : View
	{
		string text = "";
		Java.Lang.ICharSequence formatted;
		IInputFilter[] filters = new IInputFilter[0];

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public string Text { get => text; set { formatted = null; Change(value); } }
		public Java.Lang.ICharSequence TextFormatted { get => formatted ?? new Java.Lang.String(text); set => SetText(value, BufferType.Normal); }
		public string Hint { get; set; }
		public GravityFlags Gravity { get; set; }
		public IMovementMethod MovementMethod { get; set; }
		public ITransformationMethod TransformationMethod { get; set; }
		public InputTypes InputType { get; set; }
		public Typeface Typeface { get; private set; }
		internal Color? TextColor;

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		public void SetText(Java.Lang.ICharSequence text, BufferType type)
		{
			formatted = text;
			Change(text?.ToString());
		}

		/// <summary>Like Android, setting the text raises TextChanged even when it is the same; length filters apply.</summary>
		void Change(string value)
		{
			value = value ?? "";
			foreach (var f in filters.OfType<InputFilterLengthFilter>()) if (value.Length > f.Max) value = value.Substring(0, f.Max);
			var before = text.Length;
			text = value;
			TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, before, value.Length));
		}

		public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? new IInputFilter[0];
		public void SetMaxLines(int maxLines) { }
		public void SetTextColor(Color color) => TextColor = color;
		public void SetLinkTextColor(Color color) { }
		public void SetTextAppearance(Context context, int resId) { }
		public void SetTextAppearance(int resId) { }
		public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

		/// <summary>What the keyboard's action key (Done, Next...) does.</summary>
		public void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode));

		/// <summary>With LinkMovementMethod a touch on the text reaches its first ClickableSpan.</summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			var span = (formatted as SpannableString)?.Spans.OfType<ClickableSpan>().FirstOrDefault();
			if (!Enabled || e.Action != MotionEventActions.Up || !(MovementMethod is LinkMovementMethod) || span == null) return base.OnTouchEvent(e);
			span.OnClick(this);
			return true;
		}

		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId) { Handled = handled; ActionId = actionId; }
			public bool Handled { get; set; }
			public ImeAction ActionId { get; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public interface ICheckable : IJavaObject
	{
		bool Checked { get; set; }
		void Toggle();
	}

	/// <summary>One checked-change listener, as on Android: the CheckedChange event and SetOnCheckedChangeListener replace each other.</summary>
	public abstract class CompoundButton : Button, ICheckable
	{
		bool isChecked;
		IOnCheckedChangeListener listener;
		EventHandler<CheckedChangeEventArgs> checkedChange;

		protected CompoundButton(Context context) : base(context) { }
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				listener?.OnCheckedChanged(this, value);
				checkedChange?.Invoke(this, new CheckedChangeEventArgs(value));
				(Parent as RadioGroup)?.OnChildChecked(this);
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange
		{
			add { checkedChange += value; listener = null; }
			remove { checkedChange -= value; }
		}

		public void SetOnCheckedChangeListener(IOnCheckedChangeListener l)
		{
			listener = l;
			checkedChange = null;
		}

		public virtual void Toggle() => Checked = !Checked;
		public void SetButtonDrawable(int resId) { }

		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			return true;
		}

		public interface IOnCheckedChangeListener : IJavaObject
		{
			void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override void Toggle()
		{
			if (!Checked) Checked = true;
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public int Progress { get; set; }
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter { }
	public interface ISpinnerAdapter : IAdapter { }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver>();
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual bool IsEmpty => Count == 0;
		public virtual bool AreAllItemsEnabled() => true;
		public virtual bool IsEnabled(int position) => true;
		public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
		public virtual void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);
		public virtual void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
	}

	public class ArrayAdapter<T> : BaseAdapter
	{
		readonly List<T> items = new List<T>();
		readonly int resource, textViewResourceId;

		public ArrayAdapter(Context context, int resource) : this(context, resource, 0) { }

		public ArrayAdapter(Context context, int resource, int textViewResourceId)
		{
			Context = context;
			this.resource = resource;
			this.textViewResourceId = textViewResourceId;
		}

		public Context Context { get; }
		public override int Count => items.Count;
		public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(items[position]);
		public override long GetItemId(int position) => position;
		public virtual void Add(T @object) { items.Add(@object); NotifyDataSetChanged(); }
		public virtual void Clear() { items.Clear(); NotifyDataSetChanged(); }
		public void SetDropDownViewResource(int resource) { }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var v = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
			((TextView)(textViewResourceId == 0 ? v : v.FindViewById(textViewResourceId))).Text = items[position]?.ToString();
			return v;
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		IAdapter adapter;
		readonly Observer observer;

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		internal IAdapter RawAdapter
		{
			get => adapter;
			set
			{
				adapter?.UnregisterDataSetObserver(observer);
				adapter = value;
				adapter?.RegisterDataSetObserver(observer);
				OnDataChanged();
			}
		}

		internal abstract void OnDataChanged();

		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null) return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		sealed class Observer : DataSetObserver
		{
			readonly AdapterView view;
			public Observer(AdapterView view) { this.view = view; }
			public override void OnChanged() => view.OnDataChanged();
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}
	}

	/// <summary>
	/// As on Android, ItemSelected is raised on the next turn of the loop, once, and only when the position differs from the
	/// one last reported (so clearing and refilling the items within one turn raises nothing if the selection ends where it was).
	/// </summary>
	public class Spinner : AdapterView
	{
		int reported = -1;
		bool checkPending;

		public Spinner(Context context) : this(context, null) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ISpinnerAdapter Adapter { get => (ISpinnerAdapter)RawAdapter; set => RawAdapter = value; }
		public int DropDownWidth { get; set; }
		public int SelectedItemPosition { get; private set; } = -1;
		public Java.Lang.Object SelectedItem => SelectedItemPosition < 0 ? null : RawAdapter.GetItem(SelectedItemPosition);
		public long SelectedItemId => SelectedItemPosition < 0 ? long.MinValue : RawAdapter.GetItemId(SelectedItemPosition);
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public void SetSelection(int position)
		{
			SelectedItemPosition = position < (RawAdapter?.Count ?? 0) ? position : SelectedItemPosition;
			Check();
		}

		internal override void OnDataChanged()
		{
			var n = RawAdapter?.Count ?? 0;
			SelectedItemPosition = SelectedItemPosition >= n ? n - 1 : SelectedItemPosition < 0 && n > 0 ? 0 : SelectedItemPosition;
			Check();
		}

		void Check()
		{
			if (checkPending) return;
			checkPending = true;
			MainLoop.Instance.Enqueue(() =>
			{
				checkPending = false;
				if (SelectedItemPosition == reported) return;
				reported = SelectedItemPosition;
				if (reported >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, reported, SelectedItemId));
			});
		}
	}

	/// <summary>Holds one child view per adapter item, rebuilt when the adapter reports a change.</summary>
	public class ListView : AdapterView
	{
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }

		internal override void OnDataChanged()
		{
			RemoveAllViews();
			for (var i = 0; i < (RawAdapter?.Count ?? 0); i++) AddView(RawAdapter.GetView(i, null, this));
		}
	}

	public class Toast : Java.Lang.Object
	{
		readonly string text;
		Toast(string text) { this.text = text; }
		public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(text?.ToString());
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
		public void Show() => HostLog.Note("toast: " + text);
	}
}

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence { }
	public interface IInputFilter : IJavaObject { }
	[Flags] public enum InputTypes { ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationEmailAddress = 32, TextVariationPassword = 128 }
	[Flags] public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

	public class SpannableString : Java.Lang.Object, ISpanned
	{
		readonly string text;
		internal readonly List<Java.Lang.Object> Spans = new List<Java.Lang.Object>();
		public SpannableString(string source) { text = source ?? ""; }
		public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString()) { }
		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add(what);
		public override string ToString() => text;
	}

	/// <summary>Markup is dropped: the text is kept plain.</summary>
	public static class Html
	{
		public static ISpanned FromHtml(string source) => new Spanned(WebUtility.HtmlDecode(Regex.Replace(source ?? "", "<[^>]*>", "")));
		public static string EscapeHtml(string text) => WebUtility.HtmlEncode(text);

		sealed class Spanned : Java.Lang.Object, ISpanned
		{
			readonly string text;
			public Spanned(string text) { this.text = text; }
			public override string ToString() => text;
		}
	}

	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		public InputFilterLengthFilter(int max) { Max = max; }
		public int Max { get; }
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
}

namespace Android.Text.Style
{
	public abstract class ClickableSpan : Java.Lang.Object
	{
		public abstract void OnClick(View widget);
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod : IJavaObject { }
	public interface ITransformationMethod : IJavaObject { }

	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod();
	}

	public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { }
}
