using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Windows.View.Controls;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The first page: e-mail and password login, with the links to registration and to support.
    /// </summary>
    public sealed partial class EmailLoginPage : CrossPage
    {
        public EmailLoginPage()
        {
            InitializeComponent();
            // The menu stays off until the login leads on.
            Portable.App.Current.UI.DisableMenu();
            Controller = new CloningEmailLoginController(Portable.App.Current, this, email.Wrap(), password.Wrap(), signIn.Wrap(),
                rememberMe.Wrap(), register.Wrap(), attuneWarning.Wrap());
        }

        public CloningEmailLoginController Controller { get; }
    }
}
