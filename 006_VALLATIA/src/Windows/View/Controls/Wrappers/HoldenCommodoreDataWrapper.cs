using System.Collections.Generic;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Windows.View.Controls.Wrappers {

    /// <summary>
    /// Exposes the HoldenCommodoreData control's pickers, toggles, OK button and code through the
    /// portable interface.
    /// </summary>
    internal sealed class HoldenCommodoreDataWrapper : FrameworkElementWrapper<HoldenCommodoreData>, IHoldenCommodoreData {

        public int Code => this.Control.Code;

        public IReadOnlyList<INumberPicker> KeyCodePickers => this.Control.KeyCodePickers;

        public INumberPicker KeyPositionPicker => this.Control.KeyPositionPicker;

        public IToggleButton NewRadioButton => this.Control.NewRadioButton;

        public IClickable OkButton => this.Control.OkButton;

        public IToggleButton OldRadioButton => this.Control.OldRadioButton;

        public HoldenCommodoreDataWrapper(HoldenCommodoreData control) : base(control) { }

        /// <summary>
        /// Forwards the starting key position and code to the control.
        /// </summary>
        public void Initialize(int initialKeyPosition, int initialCode) => this.Control.Initialize(initialKeyPosition, initialCode);
    }
}
