using System;

namespace VALLATIA.Windows.View.Controls.CefSharp
{
    public delegate void OnLoadingHandler(object sender, LoadingEventArgs e);

    public class LoadingEventArgs : EventArgs
    {
        /// <summary>
        /// The public field keeps the loading flag exactly as it was passed to the constructor.
        /// </summary>
        public bool isLoading;

        public LoadingEventArgs(bool isLoading)
        {
            this.isLoading = isLoading;
        }
    }
}
