using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VALLATIA.Portable.Controller.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Windows.View.Controls.Wrappers;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// The key data of a Holden Commodore: key type (new or old), key position and a six-digit
    /// code; <see cref="HoldenCommodoreDataController"/> keeps them consistent once
    /// <see cref="Initialize"/> is called.
    /// </summary>
    public class HoldenCommodoreData : StackPanel
    {
        private HoldenCommodoreDataController controller;

        public HoldenCommodoreData()
        {
            var newRadio = new RadioButton { Content = "New" };
            var oldRadio = new RadioButton { Content = "Old" };
            var position = new NumberPicker();
            var digits = Enumerable.Range(0, 6).Select(_ => new NumberPicker()).ToList();
            var ok = new Button { Content = "OK" };
            var codePanel = new StackPanel { Orientation = Orientation.Horizontal };
            digits.ForEach(d => codePanel.Children.Add(d));
            Children.Add(newRadio);
            Children.Add(oldRadio);
            Children.Add(position);
            Children.Add(codePanel);
            Children.Add(ok);

            NewRadioButton = newRadio.Wrap();
            OldRadioButton = oldRadio.Wrap();
            KeyPositionPicker = position.Wrap();
            KeyCodePickers = digits.Select(d => d.Wrap()).ToList();
            OkButton = ok.Wrap();
        }

        public int Code => controller.Code;

        public IReadOnlyList<INumberPicker> KeyCodePickers { get; }

        public INumberPicker KeyPositionPicker { get; }

        public IToggleButton NewRadioButton { get; }

        public IClickable OkButton { get; }

        public IToggleButton OldRadioButton { get; }

        public void Initialize(int initialKeyPosition, int initialCode)
        {
            controller = new HoldenCommodoreDataController(this.Wrap(), initialKeyPosition, initialCode);
        }
    }
}
