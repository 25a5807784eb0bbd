using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Windows.View.Controls;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The choice between logging in and registering.
    /// </summary>
    public sealed partial class LoginPage : CrossPage
    {
        public LoginPage()
        {
            InitializeComponent();
            Controller = new LoginController(Portable.App.Current, this, login.Wrap(), register.Wrap());
        }

        public LoginController Controller { get; }
    }
}
