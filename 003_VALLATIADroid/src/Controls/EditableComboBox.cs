/*
 * Wraps a Spinner and a TextView from an inflated layout into a key/value picker: the spinner
 * shows while editable, plain text otherwise. Keys map to display texts in one two-way map and to
 * adapter positions in another, so a selected row converts to a key and a key to a row. Position 0
 * is always a placeholder with an empty key, re-added after every clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using View = Android.Views.View;

namespace VALLATIA.Droid.Controls {
  [Register("VALLATIA.Droid.Controls.EditableComboBox")]
  public sealed class EditableComboBox : RelativeLayout, IEditable {
    private readonly ArrayAdapter<string> adapter;
    private readonly ObservableProperty<bool> editable = new ObservableProperty<bool>(false);
    /// <summary>
    /// Adapter position to key; positions are handed out as ids.Count on insertion, so they follow
    /// adapter order.
    /// </summary>
    private readonly Bidictionary<int, string> ids = new Bidictionary<int, string>();
    private readonly Bidictionary<string, string> items = new Bidictionary<string, string>();
    private readonly List<EventHandler> selectionChangedListeners = new List<EventHandler>();
    private Drawable defaultBackground;
    private Spinner spinner;
    private TextView textView;

    public EditableComboBox(Context context) : base(context) {
      // The adapter must exist before Initialize, which attaches it to the spinner and adds the
      // placeholder row.
      adapter = new WithDefaultAdapter(context);
      Initialize(context);
    }

    public EditableComboBox(Context context, IAttributeSet attrs) : base(context, attrs) {
      adapter = new WithDefaultAdapter(context);
      Initialize(context);
    }

    public EditableComboBox(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle) {
      adapter = new WithDefaultAdapter(context);
      Initialize(context);
    }

    public event EventHandler SelectionChanged {
      add { selectionChangedListeners.Add(value); }
      // RemoveAll drops every copy of a handler that was added more than once.
      remove { selectionChangedListeners.RemoveAll(v => v == value); }
    }

    public IObservableProperty<bool> Editable => editable;

    public IDictionary<string, string> Items {
      get => items.Forward;
      set {
        items.Clear();
        items.AddRange(value);
      }
    }

    public string SelectedKey {
      // Looks up the selected row's display text backward in items to get its key; null when
      // nothing is selected or the text has no key.
      get => spinner.SelectedItem != null && items.TryBackward(spinner.SelectedItem.ToString(), out string key) ? key : null;
      set {
        // An unknown key returns without changing the selection; a known key's adapter position
        // comes from ids.
        if(!ids.TryBackward(value, out int index)) return;
        spinner.SetSelection(index);
        textView.Text = spinner.SelectedItem?.ToString() ?? string.Empty;
      }
    }

    public override int Baseline => textView.Visibility != ViewStates.Visible ? spinner.Baseline : textView.Baseline;

    public bool AddItem(string key, string value) {
      if(!items.Add(key, value)) return false;
      // Example: after the placeholder at 0, the first added item gets position 1. A pair rejected
      // by items returns false before ids or the adapter change.
      ids.Add(ids.Count, key);
      adapter.Add(value);
      adapter.NotifyDataSetChanged();
      return true;
    }

    public void ClearItems() {
      items.Clear();
      ids.Clear();
      adapter.Clear();
      AddEmpty();
    }

    public void Red() => spinner.SetBackgroundResource(Resource.Drawable.spinner_red);
    public void ResetBackground() => spinner.Background = defaultBackground;
    public void ResetSelectionChanged() => selectionChangedListeners.Clear();

    private void AddEmpty() {
      AddItem(string.Empty, Loc.Select);
      spinner.SetSelection(0);
    }

    private static void SpinnerTouch(Spinner sender, View.TouchEventArgs touchEventArgs) {
      // Leaving Handled false lets the spinner still open. Example on a 1080 px screen: a 400 px
      // spinner is under 540, so the drop-down becomes min(900, 800) = 800 px; a 600 px spinner
      // keeps its previous drop-down width.
      touchEventArgs.Handled = false;
      float dps = App.Current.UI.WidthInPx;
      int width = sender.MeasuredWidth;
      bool whollyNarrow = width < dps / 2;
      int prevWidth = sender.DropDownWidth;
      int limit = (int)(dps * 5 / 6);
      int fit = width * 2;
      int newWidth = Math.Min(limit, fit);
      if(whollyNarrow && prevWidth != newWidth) sender.DropDownWidth = newWidth;
    }

    private void Initialize(Context context) {
      if(context == null) throw new ArgumentNullException(nameof(context));
      LayoutInflater.From(context).Inflate(Resource.Layout.profile_dropdown, this);

      textView = FindViewById<TextView>(Resource.Id.text);
      spinner = FindViewById<Spinner>(Resource.Id.spinner);
      spinner.DropDownWidth = -1;
      spinner.Adapter = adapter;
      spinner.Touch += (sender, e) => SpinnerTouch(spinner, e);
      // Captured before any Red call so ResetBackground restores the inflated background.
      defaultBackground = spinner.Background;

      spinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>((sender, e) => {
        textView.Text = spinner.SelectedItem?.ToString() ?? string.Empty;
        // Clears the red background once a row whose id is not 0 is chosen.
        if(spinner.SelectedItemId != 0) ResetBackground();
        OnSelectionChanged();
      }).SafeWrap();

      AddEmpty();

      // The text view shows while not editable and the spinner while editable; Baseline follows
      // whichever is visible.
      Editable.Not().Link(textView.VisibleObservable());
      Editable.Link(spinner.VisibleObservable());

    }

    private void OnSelectionChanged() {
      // Iterates a copy so listeners can subscribe or unsubscribe during the call; null entries
      // are skipped.
      foreach(EventHandler listener in selectionChangedListeners.ToList().Where(listener => listener != null))
        listener.Invoke(this, EventArgs.Empty);
    }
  }
}
