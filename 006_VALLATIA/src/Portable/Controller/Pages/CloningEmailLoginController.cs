using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Pages
{
	/// <summary>
	/// The e-mail login of the cloning application: after a login it goes on to the choice of
	/// action; the register link leads to the registration, the contact link to the support.
	/// </summary>
	public sealed class CloningEmailLoginController : EmailLoginController<CloningPage>
	{
		public CloningEmailLoginController([NotNull] ICloningApplication application, [NotNull] IPage page,
			[NotNull] IHintedTextBox email,
			[NotNull] IHintedTextBox password,
			[NotNull] IButton loginButton,
			[NotNull] ICheckBox rememberCheckBox,
			[NotNull] IClickable registerLink,
			[NotNull] IClickable contactLink) : base(application, page, email, password, loginButton, rememberCheckBox)
		{
			if (registerLink == null)
				throw new ArgumentNullException(nameof(registerLink));
			if (contactLink == null)
				throw new ArgumentNullException(nameof(contactLink));
			registerLink.Click += LogExtensions.SafeWrapAsync(() => this.Application.Navigation.NavigateToAsync(new CloningPage.Registration()));
			contactLink.Click += LogExtensions.SafeWrapAsync(() => this.Application.Navigation.NavigateToAsync(new CloningPage.SupportChat()));
		}

		protected override async Task OnLoginSuccessAsync(IUser user)
		{
			await base.OnLoginSuccessAsync(user);
			await GoOnAfterLoginAsync(this.Application);
		}

		/// <summary>
		/// A new session starts without the OBD page on a phone, whose OBD device enables it when
		/// attached; the desktop has no OBD device of its own (its STAK program talks to it), so it
		/// offers OBD to the user logged in. The menu comes back and the user chooses what to do.
		/// </summary>
		internal static async Task GoOnAfterLoginAsync(IApplication<CloningPage> application)
		{
			application.UI.Invoke(() =>
			{
				application.UI.IsOBDEnabled().Value = !application.UI.IsMobile;
				application.UI.EnableMenu();
			});
			await application.Navigation.NavigateToAsync(new CloningPage.ActionChoice());
		}
	}
}
