using System.Linq;

namespace VALLATIA.Portable.Controller.Controls
{
    public sealed partial class MenuController<TN, TL>
    {
        /// <summary>
        /// The selected label gets the selected text colour, every other menu label the plain one.
        /// </summary>
        private void SetForegrounds()
        {
            foreach (var label in labels.Union(new[] { selectedLabel }).Where(l => l != null))
                label.SetForegroundColor(label == selectedLabel ? colorData.SelectedText : colorData.Text);
        }

        private void SetBackgrounds()
        {
            foreach (var label in labels.Union(new[] { selectedLabel }).Where(l => l != null))
                label.SetBackgroundColor(label == selectedLabel ? colorData.SelectedBackground : colorData.Background);
        }
    }
}
