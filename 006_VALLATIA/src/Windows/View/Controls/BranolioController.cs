using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// Binds one of the user's tools of this maker to its row: the model (from the server's model
    /// list), the serial and the delete button. A tool of an electronic model (one found on USB)
    /// keeps its model and serial; the other rows may pick only the passive models.
    /// </summary>
    public sealed class BranolioController : IBranolioController<Panel>, IServerUtils
    {
        private bool redModel;
        private bool redSerial;

        public BranolioController(BranolioTool tool)
        {
            Model = tool ?? throw new ArgumentNullException(nameof(tool));
        }

        public event EventHandler Delete;

        /// <summary>
        /// Never raised: no change of a row changes its layout.
        /// </summary>
        public event EventHandler Updated { add { } remove { } }

        public BranolioTool Model { get; }

        public IObservableProperty<bool> Editable { get; } = new ObservableProperty<bool>(false);

        public IServerUtilsApplication Application => Portable.App.Current;

        public AsyncFlow<Unit> BindAsync(Panel view)
        {
            var models = new EditableComboBox { Width = 200, Margin = new Thickness(4) };
            var serial = new EditableLabel { Width = 160, Margin = new Thickness(4), Text = Model.Serial ?? string.Empty };
            var delete = new Button { Content = "Delete", Margin = new Thickness(4), Visibility = Editable.Value ? Visibility.Visible : Visibility.Collapsed };
            view.Children.Add(models);
            view.Children.Add(serial);
            view.Children.Add(delete);
            delete.Click += (sender, e) => Delete?.Invoke(this, EventArgs.Empty);
            if (redSerial)
                serial.Background = Brushes.Red;
            serial.TextChanged += (sender, e) =>
            {
                redSerial = false;
                Model.Serial = serial.Text;
            };

            return this.GetModelsCachedFlow().Select(list =>
            {
                var electronic = Model.Model != null && list.TryGetValue(Model.Model, out var details) && details.Type == ModelType.ELECTRONIC;
                models.Items.Value = list.Where(m => electronic || m.Value.Type != ModelType.ELECTRONIC).Select(m => (m.Key, m.Value.Name)).ToList();
                models.SelectedKey = Model.Model;
                models.Editable.Value = Editable.Value && !electronic;
                serial.Editable.Value = Editable.Value && !electronic;
                if (redModel)
                    models.Background = Brushes.Red;
                models.SelectionChanged += (sender, e) =>
                {
                    redModel = false;
                    Model.Model = models.SelectedKey;
                };
                return default(Unit);
            });
        }

        public void RedModel() => redModel = true;

        public void RedSerial() => redSerial = true;
    }
}
