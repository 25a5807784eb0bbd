using System.Windows;
using System.Windows.Controls;

namespace VALLATIA.Windows.View.Controls
{
    /// <summary>
    /// A progress bar without border; its range is the one of <see cref="ProgressBar"/> (0 to 100
    /// unless set).
    /// </summary>
    public class FlatProgressBar : ProgressBar
    {
        public FlatProgressBar()
        {
            BorderThickness = new Thickness(0);
            MinHeight = 4;
        }
    }
}
