using System;
using System.Windows.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// Base of the pages the navigation shows in the main window's content area: the page is
    /// loaded when WPF loads it there and unloaded when it is taken away.
    /// </summary>
    public class CrossPage : UserControl, IPage
    {
        public CrossPage()
        {
            Loaded += (sender, e) => PageLoaded?.Invoke(this, EventArgs.Empty);
            Unloaded += (sender, e) => PageUnloaded?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler PageLoaded;

        public event EventHandler PageUnloaded;
    }
}
