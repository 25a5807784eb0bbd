/*
 * Binds a BranolioTool to an Android row view and writes user edits straight back into that tool.
 * BindAsync starts the cached model lookup, works out the accessory choices for the current model
 * code, then binds the serial field, the delete buttons, the accessory rows and the feature list.
 * The change handlers update Model directly. Updated is raised when the model code changes, when
 * accessory presence is toggled and when the accessory is removed. The red flags, Editable and
 * ReadOnly are only read while binding, so changes to them show after the next BindAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using static VALLATIA.Portable.Extensions.ServerUtils;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using Android.App;
using VALLATIA.DroidLibrary;
using VALLATIA.DroidLibrary.Controls;

namespace VALLATIA.Droid.Controls
{
    /// <summary>
    /// Binds one branolio tool entry to its screen row: model, serial, optional battery accessory,
    /// delete buttons and the list of licensed features.
    /// </summary>
    public sealed class BranolioController : IBranolioController<View>, IServerUtils
    {
        /// <summary>
        /// Left padding in pixels, used for the feature header and for each feature row.
        /// </summary>
        private const Int32 LeftPadding = 20;
        /// <summary>
        /// Set by RedModel and RedSerial, read by the bind methods to paint the field red. Each
        /// flag is cleared once the user changes that field.
        /// </summary>
        private Boolean redmodel;
        private Boolean redserial;
        private View currentView;
        /// <summary>
        /// Model code to details map, assigned in the model flow's callback and read by
        /// switchAccessories and BindModelComboBox.
        /// </summary>
        private Dictionary<String, ModelDetails> modelDictionary;
        private String currentModelKey;
        /// <summary>
        /// Accessory choices for the selected model code. BatterySelectionChanged only accepts
        /// accessory codes found in this list.
        /// </summary>
        private List<AccessoryDetails> accessoriesList = new List<AccessoryDetails>();

        /// <summary>
        /// Together with ReadOnly, decides whether the inputs can be edited. The delete buttons and
        /// the feature list check only Editable.
        /// </summary>
        public IObservableProperty<Boolean> Editable { get; } = new ObservableProperty<Boolean>(initialValue: false);

        public BranolioController(BranolioTool tool)
        {
            this.Model = tool;
        }

        public event EventHandler Delete;

        public event EventHandler Updated;

        /// <summary>
        /// Get/Set a value that indicates whether the controller should not be editable.
        /// </summary>
        public Boolean ReadOnly { get; set; }

        public BranolioTool Model { get; }

        /// <summary>
        /// Null when Accessories is null or empty, so callers must handle a missing first
        /// accessory.
        /// </summary>
        private Accessory FirstAccessory => this.Model.Accessories?.Count > 0 ? this.Model.Accessories[0] : null;

        /// <summary>
        /// True only when the model code contains "mini". Accessory rows are shown only for such
        /// models.
        /// </summary>
        private bool hasAccessories => Model.Model?.Contains("mini") ?? false;

        public AsyncFlow<Unit> BindAsync(View view)
        {
            this.currentView = view;
            // The Select callback stores the model map and fills the model combo box. That is also
            // where ReadOnly is recomputed.
            this.GetModelsCachedFlow().Select(models =>
            {
                this.modelDictionary = models;
                this.BindModelComboBox(view, this.modelDictionary);
                return default(Unit);
            });
            // The model code has to be known before switchAccessories, which fills accessoriesList
            // for the battery combo box bound below.
            currentModelKey = this.Model.Model; // need it up here to properly manage accessories
            // switchAccessories looks codes up in modelDictionary, which is assigned in the Select
            // callback above.
            switchAccessories(this.currentModelKey);
            this.BindSerialLabel(this.currentView);
            this.BindDeleteButton(this.currentView);
            this.BindBatteryLabelRow(this.currentView);
            this.BindBatteryDataRow(this.currentView);
            this.BindBatteryComboBox(this.currentView);
            this.BindBatterySerialLabel(this.currentView);
            this.BindBatteryDeleteButton(this.currentView);
            this.BindFeatures(this.currentView);

            return default(Unit);
        }

        /// <summary>
        /// Sets the Model selection control to red
        /// </summary>
        public void RedModel()
        {
            // Only takes effect the next time BindModelComboBox runs. ModelSelectionChanged clears
            // the flag when a different model is picked.
            redmodel = true;
        }

        /// <summary>
        /// Marks the serial field to be painted red on the next BindSerialLabel. SerialTextChanged
        /// clears the flag when the text really changes.
        /// </summary>
        public void RedSerial()
        {
            redserial = true;
        }

        /// <summary>
        /// Override default ToString() and use the current Model and Serial instead
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return "Model: " + this.Model.Model + ", "
                   + "Serial: " + this.Model.Serial + ", "
                   #pragma warning disable
                   + $"{nameof(FirstAccessory)}: {FirstAccessory}";
                   #pragma warning restore
        }

        /// <summary>
        /// Appends two views to row: a disabled check box that only shows whether the feature is
        /// active, and a text view that shows the HTML-escaped description. For the PRECODING code
        /// that is not active, the link points to '#' and a click first asks a yes/no question
        /// before opening feature.Url. Any other feature becomes a real link when it has a URL and
        /// plain text when it does not.
        /// </summary>
        private static void AddFeature(View view, Feature feature, ViewGroup row)
        {
            var checkBox = new CheckBox(view.Context)
            {
                Text = "",
                Checked = feature.Active,
                Enabled = false
            };

            checkBox.SetButtonDrawable(Resource.Drawable.btn_check_leftpad);

            row.AddView(checkBox);
            // The description is escaped before it is wrapped in markup, so any tags in it show as
            // text rather than being parsed.
            var cleanFeatureDescription = Android.Text.Html.EscapeHtml(feature.Description ?? "");
            var featureTextView = new TextView(view.Context)
            {
                Text = feature.Url ?? "",
                Clickable = !feature.Active,
                MovementMethod = LinkMovementMethod.Instance,
                LayoutParameters =
                    new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
                        LinearLayout.LayoutParams.WrapContent, 1.0f)
                    {
                        BottomMargin = 15,
                    },
                Gravity = GravityFlags.CenterVertical
            };

            if (feature.Code != "PRECODING")
            {
                featureTextView.SetText(text: Html.FromHtml(!string.IsNullOrWhiteSpace(feature.Url) 
                        ? $"<a href=\"{feature.Url}\">{cleanFeatureDescription}</a>" 
                        : cleanFeatureDescription),
                    Android.Widget.TextView.BufferType.Spannable);
            }
            else
            {
                if (feature.Active)
                {
                    featureTextView.SetText(text: Android.Text.Html.FromHtml(cleanFeatureDescription),
                        Android.Widget.TextView.BufferType.Spannable);
                }
                else
                {
                    featureTextView.SetText(text: Android.Text.Html.FromHtml("<a href='#'>" + cleanFeatureDescription + "</a>"),
                        Android.Widget.TextView.BufferType.Spannable);
                    featureTextView.Click += async (sender, e) =>
                    {
                        if (!string.IsNullOrWhiteSpace(feature.Url))
                        {
                            // The URL is opened only if the user answers yes. If Url is blank,
                            // nothing happens.
                            var response = await App.Current.UI.AskAsync(Loc.Precoding_kit_link_products, Question.YesNo);

                            if (response)
                            {
                                App.Current.UI.OpenUrl(feature.Url);
                            }
                        }
                    };
                }
            }

            // Below API 23, only the obsolete overload that takes a context exists.
            if ((int)Build.VERSION.SdkInt < 23)
            {
                #pragma warning disable
                featureTextView.SetTextAppearance(App.Current.UI.Activity, Android.Resource.Attribute.TextAppearanceMedium);
                #pragma warning restore
            }
            else
            {
                featureTextView.SetTextAppearance(Android.Resource.Attribute.TextAppearanceMedium);
            }

            // The same grey is used for links and plain text, so links do not stand out by colour.
            var color = new Android.Graphics.Color(64, 64, 64);

            featureTextView.SetLinkTextColor(color);
            featureTextView.SetTextColor(color);
            featureTextView.SetPadding(10, 0, 0, 0);

            if (AndroidMainActivity<MainActivity, CloningPage>.GetCustomTypeface() != null)
            {
                featureTextView.SetTypeface(
                    AndroidMainActivity<MainActivity, CloningPage>.GetCustomTypeface(),
                    TypefaceStyle.Normal);
            }

            row.AddView(featureTextView);
        }

        /// <summary>
        /// With a code found in accessoriesList, the first accessory's Model is set, or a new
        /// accessory is created with an empty serial. Any other code, for example "", clears the
        /// whole list, and its serial goes with it.
        /// </summary>
        private void BatterySelectionChanged(object sender, EventArgs e)
        {
            var fromview = sender as EditableComboBox;

            if (fromview == null)
            {
                return;
            }

            var model = fromview.SelectedKey;

            // Creates the list when it is missing, so the Count and indexing below never meet
            // null.
            Model.Accessories = Model.Accessories ?? new List<Accessory>();

            if (accessoriesList.Any(a => a.Code == model))
            {
                if (Model.Accessories.Count < 1)
                {
                    Model.Accessories.Add(new Accessory() { Model = model, Serial = "" });
                }
                else
                {
                    Model.Accessories[0].Model = model;
                }
            }
            else
            {
                Model.Accessories.Clear();
            }
        }

        /// <summary>
        /// Writes the text into the first accessory's Serial. When there is no accessory yet, one
        /// is created with the Invariant.MiniBle model. Updated is not raised.
        /// </summary>
        private void BatterySerialTextChanged(object sender, EventArgs e)
        {
            var fromview = sender as EditableLabel;

            if (fromview == null)
            {
                return;
            }

            var value = fromview.Text.Value;

            Model.Accessories = Model.Accessories ?? new List<Accessory>();

            if (Model.Accessories.Count < 1)
            {
                Model.Accessories.Add(new Accessory() { Model = Invariant.MiniBle, Serial = value });
            }
            else
            {
                Model.Accessories[0].Serial = value;
            }
        }

        /// <summary>
        /// Rebuilds the accessory choices from accessoriesList and selects the first accessory's
        /// model, or "" when there is none.
        /// </summary>
        private void BindBatteryComboBox(View view)
        {
            var control = view.FindViewById<EditableComboBox>(Resource.Id.branolioview_AccesList);
            control.ClearItems();
            foreach (var acc in accessoriesList)
            {
                control.AddItem(acc.Code, acc.Name);
            }

            control.ResetSelectionChanged();
            control.SelectedKey = this.Model.Accessories?.Count >= 1
                ? Model.Accessories.First().Model
                : "";
            control.Editable.Value = this.Editable.Value && !this.ReadOnly;
            // The handler is attached after SelectedKey is set, so the initial selection does not
            // go through BatterySelectionChanged.
            control.SelectionChanged += this.BatterySelectionChanged;
        }

        /// <summary>
        /// Empties the choices first, so a blank or unknown model code leaves no accessories to
        /// choose from.
        /// </summary>
        private void switchAccessories(String modelCode)
        {
            this.accessoriesList.Clear();
            if (!string.IsNullOrWhiteSpace(modelCode) && this.modelDictionary.TryGetValue(modelCode, out var model))
                this.accessoriesList = model.Accessories.ToList();
        }

        private void BindBatteryDataRow(View view)
        {
            // The accessory detail row needs both a "mini" model and a non-null Accessories list,
            // which is the state the "yes" radio button creates.
            view.FindViewById(Resource.Id.branolioview_hasAccessories_row).Visibility =
                this.hasAccessories && this.Model.Accessories != null ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Removing the accessory sets Accessories to null, which also flips the radio buttons and
        /// hides the data row on the next bind. The button depends on Editable alone, not on
        /// ReadOnly.
        /// </summary>
        private void BindBatteryDeleteButton(View view)
        {
            var button = view.FindViewById<Button>(Resource.Id.branolioview_PresenceButton);

            if (button == null)
            {
                return;
            }

            button.SetOnClickListener(new ClickListener(() =>
            {
                this.Model.Accessories = null;
                this.Updated?.Invoke(this, EventArgs.Empty);
            }));

            button.Visibility = this.Editable.Value ? ViewStates.Visible : ViewStates.Gone;
        }

        private void BindBatteryLabelRow(View view)
        {
            view.FindViewById(Resource.Id.branolioview_hasAccessories_creation_row).Visibility =
                hasAccessories ? ViewStates.Visible : ViewStates.Gone;
            var hasBattery = view.FindViewById<RadioButton>(Resource.Id.branolioview_YesAccessories);
            hasBattery.Enabled = this.Editable.Value && !this.ReadOnly;
            var doesNotHaveBattery = view.FindViewById<RadioButton>(Resource.Id.branolioview_NoAccessories);
            doesNotHaveBattery.Enabled = this.Editable.Value && !this.ReadOnly;
            // A do-nothing listener is installed before the Checked values are set, so setting
            // them in code does not call Checked and raise Updated. The real listener is only
            // added afterwards.
            hasBattery.SetOnCheckedChangeListener(new Listener(() => { }));
            // A null Accessories list means "no accessory". An empty list still counts as "yes".
            hasBattery.Checked = Model?.Accessories != null;
            doesNotHaveBattery.Checked = Model?.Accessories == null;

            hasBattery.SetOnCheckedChangeListener(new Listener(() =>
            {              
                this.Checked(hasBattery: hasBattery.Checked);
            }));
        }

        /// <summary>
        /// The handler is attached after the text is set, so filling in the existing serial is not
        /// treated as a user edit.
        /// </summary>
        private void BindBatterySerialLabel(View view)
        {
            var editableLabel = view.FindViewById<EditableLabel>(Resource.Id.branolioview_AccesSerial);

            editableLabel.ResetTextChanged();
            editableLabel.Text.Value = this.FirstAccessory?.Serial ?? "";
            editableLabel.Editable.Value = this.Editable.Value && !this.ReadOnly;
            editableLabel.TextChanged += this.BatterySerialTextChanged;
        }

        private void BindDeleteButton(View view)
        {
            // This uses the shared cloningView delete button id. Clicking it only raises Delete
            // and leaves removing the row to the subscriber.
            var button = view.FindViewById<Button>(Resource.Id.cloningView_PresenceButton);

            if (button == null)
            {
                return;
            }

            button.SetOnClickListener(new ClickListener(() => { this.Delete?.Invoke(this, EventArgs.Empty); }));

            button.Visibility = this.Editable.Value ? ViewStates.Visible : ViewStates.Gone;
        }

        private void BindFeatures(View view)
        {
            var llr = view.FindViewById<LinearLayout>(Resource.Id.branolioview_cloning);

            // Removes at index 1 until three children are left, keeping the first child and the
            // last two. For example, 6 children become the original 0, 4 and 5, which drops the
            // header and feature rows added by an earlier bind.
            while (llr.ChildCount > 3)
            {
                llr.RemoveViewAt(1);
            }

            // Features are listed only in read mode and only when there is at least one.
            if (this.Editable.Value || !(this.Model.Features?.Count > 0))
            {
                return;
            }

            var featuresAdded = new TextView(view.Context) { Text = Loc.Active_kits + ":" };
            featuresAdded.SetPadding(LeftPadding, 0, 0, 0);
            llr.AddView(featuresAdded, 1);

            // Places two features per row. For 5 features, ix is 0, 2 and 4, giving rows at
            // indexes 2, 3 and 4 after the header at 1, and the last row holds a single feature.
            for (var ix = 0; this.Model.Features != null && ix < this.Model.Features.Count; ix = ix + 2)
            {
                var row = new LinearLayout(view.Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.WrapContent)
                };
                row.SetPadding(LeftPadding, 5, 0, 5);

                var feature1 = this.Model.Features[ix];
                AddFeature(view, feature1, row);

                if (this.Model.Features.Count > (ix + 1))
                {
                    var feature2 = this.Model.Features[ix + 1];
                    AddFeature(view, feature2, row);
                }

                llr.AddView(row, (ix / 2) + 2);
            }
        }

        private void BindModelComboBox(View view, Dictionary<String, ModelDetails> models)
        {
            // ReadOnly is reset on every bind, so only the ELECTRONIC check below can make the row
            // read-only.
            ReadOnly = false; //always make created kits editable. The model creator can change kit's type (passive vs active)

            ModelDetails modelDetails = null;

            var combobox = view.FindViewById<EditableComboBox>(Resource.Id.branolioview_modelList);
            combobox.ClearItems();

            // A tool whose model is ELECTRONIC becomes read-only and its list shows every model.
            // Otherwise ELECTRONIC models are left out, so they cannot be picked for this tool.
            if (!string.IsNullOrWhiteSpace(Model.Model) && modelDictionary.TryGetValue(Model.Model, out modelDetails) && modelDetails.Type == ModelType.ELECTRONIC)
            {
                ReadOnly = true;

                foreach (var model in models)
                {
                    combobox.AddItem(model.Key, model.Value.Name);
                }
            }
            else
            {
                foreach (var model in models.Where(m => m.Value.Type != ModelType.ELECTRONIC))
                {
                    combobox.AddItem(model.Key, model.Value.Name);
                }
            }

            combobox.ResetSelectionChanged();
            // Set before ModelSelectionChanged is attached, so this initial selection does not
            // reach the handler.
            combobox.SelectedKey = Model.Model;
            combobox.Editable.Value = this.Editable.Value && !this.ReadOnly;
            if (redmodel) combobox.Red();
            else combobox.ResetBackground();
            combobox.SelectionChanged += this.ModelSelectionChanged;
        }

        private void BindSerialLabel(View view)
        {
            var control = view.FindViewById<EditableLabel>(Resource.Id.branolioview_serialNumber);

            control.ResetTextChanged();
            control.Text.Value = Model.Serial;
            control.Editable.Value = this.Editable.Value && !this.ReadOnly;

            if (redserial) control.Red();
            else control.ResetBackground();

            control.TextChanged += this.SerialTextChanged;
        }

        /// <summary>
        /// Yes keeps an existing list or creates an empty one, and no drops the list, which is what
        /// the rows' visibility checks look at. Both raise Updated so the owner can rebind.
        /// </summary>
        private void Checked(Boolean hasBattery)
        {
            if (hasBattery)
            {
                Model.Accessories = Model.Accessories ?? new List<Accessory>();
            }
            else
            {
                Model.Accessories = null;
            }

            this.Updated?.Invoke(this, EventArgs.Empty);
        }

        private void ModelSelectionChanged(Object sender, EventArgs e)
        {
            var fromview = sender as EditableComboBox;

            if (fromview == null)
            {
                return;
            }

            var value = fromview.SelectedKey;
            // Accessory choices are refreshed even when the key is unchanged, and before the early
            // return below.
            switchAccessories(fromview.SelectedKey);
            if (value == Model.Model)
            {
                return;
            }
            // Only a real change clears the red flag and raises Updated. Reselecting the same key
            // does neither.
            redmodel = false;
            Model.Model = value;
            this.Updated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies a changed serial into Model and clears the red flag. Unlike a model change, it
        /// does not raise Updated.
        /// </summary>
        private void SerialTextChanged(Object sender, EventArgs e)
        {
            var fromview = sender as EditableLabel;

            if (fromview == null)
            {
                return;
            }

            var value = fromview.Text.Value;

            if (value == Model.Serial)
            {
                return;
            }
            redserial = false;
            this.Model.Serial = value;
        }

        /// <summary>
        /// Adapts an Action to Android's checked-change callback. The button and the new state are
        /// ignored, so the action reads them itself.
        /// </summary>
        private sealed class Listener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
        {
            private readonly Action action;

            public Listener(Action action)
            {
                this.action = action;
            }

            public void OnCheckedChanged(CompoundButton buttonView, Boolean isChecked)
            {
                this.action();
            }
        }

        /// <summary>
        /// These satisfy IServerUtils with the current portable app and a token that never cancels.
        /// </summary>
        public IServerUtilsApplication Application => VALLATIA.Portable.App.Current;
        public System.Threading.CancellationToken CancellationToken => System.Threading.CancellationToken.None;
    }
}
