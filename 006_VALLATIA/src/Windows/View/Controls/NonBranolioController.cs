using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// Binds one of the user's tools of other brands to its row: the kind of tool, the kind of
    /// keys (both stored by their <see cref="Loc"/> key) and the delete button.
    /// </summary>
    public sealed class NonBranolioController : INonBranolioController<Panel>
    {
        public NonBranolioController(NonBranolioTool tool)
        {
            Model = tool ?? throw new ArgumentNullException(nameof(tool));
        }

        public event EventHandler Delete;

        /// <summary>
        /// Never raised: no change of a row changes its layout.
        /// </summary>
        public event EventHandler Updated { add { } remove { } }

        public NonBranolioTool Model { get; }

        public IObservableProperty<bool> Editable { get; } = new ObservableProperty<bool>(false);

        public AsyncFlow<Unit> BindAsync(Panel view)
        {
            view.Children.Add(ComboBox(Model.Model, key => Model.Model = key,
                nameof(Loc.OMModel_Mechanical), nameof(Loc.OMModel_Electronic), nameof(Loc.OMModel_Cloning_device)));
            view.Children.Add(ComboBox(Model.Type, key => Model.Type = key,
                nameof(Loc.OMType_Flat_keys), nameof(Loc.OMType_Laser_punched_keys), nameof(Loc.OMType_One_double_sided_keys), nameof(Loc.OMType_Special_keys)));
            var delete = new Button { Content = "Delete", Margin = new Thickness(4), Visibility = Editable.Value ? Visibility.Visible : Visibility.Collapsed };
            delete.Click += (sender, e) => Delete?.Invoke(this, EventArgs.Empty);
            view.Children.Add(delete);
            return default(Unit);
        }

        private EditableComboBox ComboBox(string selectedKey, Action<string> select, params string[] keys)
        {
            var comboBox = new EditableComboBox { Width = 180, Margin = new Thickness(4) };
            comboBox.Items.Value = keys.Select(key => (key, Loc.ResourceManager.GetString(key))).ToList();
            comboBox.SelectedKey = selectedKey;
            comboBox.Editable.Value = Editable.Value;
            comboBox.SelectionChanged += (sender, e) => select(comboBox.SelectedKey);
            return comboBox;
        }
    }
}
