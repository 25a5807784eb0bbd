using VALLATIA.Portable.Controller.Duplication.States;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Windows.View.Controls;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The write page (cloning, restore key, precoding): its status shows what the user must do,
    /// each step of the write and the outcome; it first shows the write info (the VIN, the
    /// precoding message) it was opened with.
    /// </summary>
    public sealed partial class WritePage : CrossPage, IWritePage
    {
        public WritePage(WriteInfo writeInfo = null)
        {
            InitializeComponent();
            status.Text = writeInfo is WriteInfo.FromVIN vin ? vin.Vin : (writeInfo as WriteInfo.Precoding)?.Message ?? string.Empty;
            Status = status.Wrap();
            Controller = new WriteController(Portable.App.Current, this);
        }

        public ILabel Status { get; }

        public WriteController Controller { get; }
    }
}
