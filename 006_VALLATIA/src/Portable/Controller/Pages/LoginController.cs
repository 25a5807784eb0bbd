/*
 * An entry page whose buttons open the email login and registration pages. On load it starts any
 * chained login and disconnects the serial controller, then goes straight to email login when a
 * token is stored, which lets that page's auto-login run. The login button is enabled in a
 * finally, so the check happening first can't leave it off.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.Controller.Pages
{
	public sealed class LoginController : AbstractController<IPage, CloningPage>
	{
		[NotNull]
		private readonly IButton login;

		public LoginController([NotNull] ICloningApplication application, [NotNull] IPage page, IButton login,
			IClickable register) : base(application, page)
		{
			if (application == null)
				throw new ArgumentNullException(nameof(application));
			if (page == null)
				throw new ArgumentNullException(nameof(page));

			// Not null-checked here; SetupControl on the next line throws for null.
			this.login = login;
			this.SetupControl(login, new CloningPage.EmailLogin());
			this.SetupControl(register, new CloningPage.Registration());
		}

		protected override async Task PageLoadedAsync()
		{
			try
			{
				this.CheckIfChainAndLoginAsync(this.Application);
				this.Application.Serial.Controller.Disconnect();
				string token = null;
				if (this.Application.Persistence.TryRetrieveToken(ref token))
					await this.Application.Navigation.NavigateToAsync(new CloningPage.EmailLogin());
			}
			finally
			{
				this.login.Enabled.Value = true;
			}
		}

		private void SetupControl([NotNull] IClickable control, CloningPage page)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));
			// Each button keeps the single page instance created in the constructor, and every
			// click navigates to that same instance.
			control.Click += LogExtensions.SafeWrapAsync(() => this.Application.Navigation.NavigateToAsync(page));
		}
	}
}
