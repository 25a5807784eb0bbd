/*
 * Binds a NonBranolioTool to a row view with a delete button and two drop-downs, one for the model
 * and one for the type. Each drop-down is filled with fixed localization resource names as keys
 * and their localized text as labels. A change writes the selected key straight back into
 * Model.Model or Model.Type. Editable is only read during BindAsync.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.DroidLibrary.Controls;

namespace VALLATIA.Droid.Controls
{
    public sealed class NonBranolioController : INonBranolioController<View>
    {
        public IObservableProperty<Boolean> Editable { get; } = new ObservableProperty<Boolean>(initialValue: false);

        public NonBranolioController(NonBranolioTool tool)
        {
            // A null tool is rejected here, so the handlers can use Model without checking.
            this.Model = tool ?? throw new ArgumentNullException(nameof(tool));            
        }

        public event EventHandler Delete;
        public event EventHandler Updated;

        public NonBranolioTool Model { get; }

        public AsyncFlow<Unit> BindAsync(View view)
        {            
            // The button is optional. Without it, only the drop-downs are bound.
            var button = view.FindViewById<Button>(Resource.Id.cloningView_PresenceButton);

            if (button != null)
            {
                button.SetOnClickListener(new ClickListener(() =>
                {
                    this.Delete?.Invoke(this, EventArgs.Empty);
                }));

                button.Visibility = this.Editable.Value ? ViewStates.Visible : ViewStates.Gone;
            }

            // The keys are resource names taken with nameof, so the model stores the resource name
            // rather than the translated text.
            this.SetupComboBox<EditableComboBox>(view, Resource.Id.branolioview_modelList, sender => this.Model.Model = sender.SelectedKey, new[]
            {
                nameof(Loc.OMModel_Mechanical),
                nameof(Loc.OMModel_Electronic),
                nameof(Loc.OMModel_Cloning_device)
            }, this.Model.Model);
            this.SetupComboBox<EditableComboBox>(view, Resource.Id.nonbranolioview_typeList, sender => this.Model.Type = sender.SelectedKey, new[]
            {
                nameof(Loc.OMType_Flat_keys),
                nameof(Loc.OMType_Laser_punched_keys),
                nameof(Loc.OMType_One_double_sided_keys),
                nameof(Loc.OMType_Special_keys),
            }, this.Model.Type);

            return default(Unit);
        }

        /// <summary>
        /// Wraps onSelectionChanged in a handler that only calls it when the sender is a T. It then
        /// refills the control with keys whose resource string exists, selects selectedKey and
        /// applies Editable.
        /// </summary>
        private void SetupComboBox<T>(View view, Int32 id, Action<T> onSelectionChanged, IEnumerable<String> keys, String selectedKey)
            where T : class
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (onSelectionChanged == null)
            {
                throw new ArgumentNullException(nameof(onSelectionChanged));
            }

            if (keys == null)
            {
                throw new ArgumentNullException(nameof(keys));
            }

            var control = view.FindViewById<EditableComboBox>(id);
            control.ResetSelectionChanged();
            EventHandler handler = (sender, e) =>
            {
                if (sender is T typedSender)
                {
                    onSelectionChanged(typedSender);
                }
            };
            // The handler is attached before the items and selection are filled. Any
            // SelectionChanged raised while filling therefore also reaches onSelectionChanged.
            control.SelectionChanged += handler;
            control.ClearItems();

            foreach (String key in keys)
            {
                var value = Loc.ResourceManager.GetString(key);
                // A key with no resource string is skipped rather than shown with an empty label.
                if (value != null) control.AddItem(key, value);
            }

            control.SelectedKey = selectedKey;
            control.Editable.Value = this.Editable.Value;
        }

    }
}
