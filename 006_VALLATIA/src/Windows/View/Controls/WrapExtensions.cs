using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.View.Controls.Wrappers;
using System.Windows.Controls;
using ButtonWrapper = VALLATIA.Windows.View.Controls.Wrappers.ButtonWrapper;
using CheckBoxWrapper = VALLATIA.Windows.View.Controls.Wrappers.CheckBoxWrapper;
using FlatProgressBarWrapper = VALLATIA.Windows.View.Controls.Wrappers.FlatProgressBarWrapper;
using GridWrapper = VALLATIA.Windows.View.Controls.Wrappers.GridWrapper;
using RadioButtonWrapper = VALLATIA.Windows.View.Controls.Wrappers.RadioButtonWrapper;
using TextBlockWrapper = VALLATIA.Windows.View.Controls.Wrappers.TextBlockWrapper;
using TextBoxWrapper = VALLATIA.Windows.View.Controls.Wrappers.TextBoxWrapper;
using ImageWrapper = VALLATIA.Windows.View.Controls.Wrappers.ImageWrapper;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// Each Wrap overload maps a desktop control to its shared interface, so callers never touch
    /// the wrapper types directly.
    /// </summary>
    static class WrapExtensions
    {
        #region IControl
        public static IButton Wrap(this Button control) => new ButtonWrapper(control);
        public static ICheckBox Wrap(this CheckBox control) => new CheckBoxWrapper(control);
        public static IProgressBar Wrap(this FlatProgressBar control) => new FlatProgressBarWrapper(control);
        public static IControl Wrap(this Grid control) => new GridWrapper(control);
        public static IToggleButton Wrap(this RadioButton control) => new RadioButtonWrapper(control);
        public static ILabel Wrap(this TextBlock control) => new TextBlockWrapper(control);
        public static ITextControl Wrap(this TextBox control) => new TextBoxWrapper(control);
        /// <summary>
        /// The item type cannot be inferred from a ListView, so callers have to name TM explicitly.
        /// </summary>
        public static IListView<TM> Wrap<TM>(this ListView control) => new ListViewWrapper<TM>(control);
        public static IImage Wrap(this Image control) => new ImageWrapper(control);
        /// <summary>
        /// Overloads without a matching alias above resolve through the imported Wrappers
        /// namespace.
        /// </summary>
        public static IHoldenCommodoreData Wrap(this HoldenCommodoreData control) => new HoldenCommodoreDataWrapper(control);
        public static IComboBox Wrap(this EditableComboBox control) => new EditableComboBoxWrapper(control);
        public static IHintedTextBox Wrap(this HintedTextBox control) => new HintedTextBoxWrapper(control);
        public static IEditableLabel Wrap(this EditableLabel control) => new EditableLabelWrapper(control);
        public static INumberPicker Wrap(this NumberPicker control) => new NumberPickerWrapper(control);
        #endregion
    }
}
