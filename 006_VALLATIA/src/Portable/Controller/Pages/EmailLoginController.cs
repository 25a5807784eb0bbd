/*
 * Handles email-and-password sign-in and a chained sign-in from a token that another app handed
 * over. The static part clears the stored token, switches off two UI features and clears cookies
 * on logout. On page load it checks for chain data, exchanges it for a stored token, checks the
 * server and goes on as after a login. The abstract controller wires the email, password, login
 * button and remember box when the page loads, refills saved credentials, and logs in by itself
 * when credentials and a token are both stored. A login posts the credentials, then runs the same
 * token, server-check and user-fetch flow, ending in OnLoginSuccessAsync.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.AsyncFlow;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Portable.Controller.Pages
{
	public static class EmailLoginController
	{
		public static void ClearCookiesAndLogout(IApplication application)
		{
			if (application == null)
				throw new ArgumentNullException(nameof(application));
			// Only HttpRequestException from these three steps is swallowed; any other exception
			// propagates.
			try
			{
				// Dropping the token means a later page load finds none, so the saved fields are
				// filled in but not submitted.
				application.Persistence.StoreToken(null);
				application.UI.Invoke(() =>
				{
					application.UI.IsPrecodingEnabled().Value = false;
					application.UI.IsOBDEnabled().Value = false;
				});
				HttpClientExtensions.ClearCookies();
			}
			catch (HttpRequestException)
			{
				//we don't care
			}
		}

		/// <summary>
		/// Logs in with the data the app that started this one handed over, if it did.
		/// </summary>
		public static Task CheckIfChainAndLoginAsync(this IServerUtils utils, IApplication application)
		{
			if (application is ICloningApplication cloning && cloning.TryGetChainData(out var chainData))
				return utils.TryLoginWithChainData(cloning, chainData);
			// A completed task when there is no chain data, so callers can await either way.
			return Task.FromResult(0);
		}

		/// <summary>
		/// The chain data is the token of the user the other app has signed in. It is stored and
		/// tried with the server; then the app goes on as after a login, without the pages of the
		/// account (<see cref="IApplicationUI.HasChainFile"/>). A refused token is logged.
		/// </summary>
		public static async Task TryLoginWithChainData(this IServerUtils utils, ICloningApplication application, string chainData)
		{
			// Helo runs only after the token is stored; if either step fails the result is a
			// Failed, which is logged and stops before navigation.
			var login = await utils.FetchAndStoreTokenFlow(new JObject {{"token", chainData}})
				.Where(_ => utils.Helo());
			if (login is Failed<string> failed)
			{
				await Logger.E(failed.Code, failed.Error);
				return;
			}
			// HasChainFile is passed as the delegate, so it runs on the UI thread.
			application.UI.Invoke(application.UI.HasChainFile);
			await CloningEmailLoginController.GoOnAfterLoginAsync(application);
		}
	}

	public abstract class EmailLoginController<TN> : AbstractController<IPage, TN>
		where TN : class, INavigationPage
	{
		[NotNull]
		private readonly IHintedTextBox email;

		[NotNull]
		private readonly IButton loginButton;

		[NotNull]
		private readonly IHintedTextBox password;

		[NotNull]
		private readonly ICheckBox rememberCheckBox;

		protected EmailLoginController(IApplication<TN> application, IPage page,
			[NotNull] IHintedTextBox email,
			[NotNull] IHintedTextBox password,
			[NotNull] IButton loginButton,
			[NotNull] ICheckBox rememberCheckBox) : base(application, page)
		{
			this.email = email ?? throw new ArgumentNullException(nameof(email));
			this.password = password ?? throw new ArgumentNullException(nameof(password));
			this.loginButton = loginButton ?? throw new ArgumentNullException(nameof(loginButton));
			this.rememberCheckBox = rememberCheckBox ?? throw new ArgumentNullException(nameof(rememberCheckBox));
		}

		private bool IsEnabled
		{
			set
			{
				// The chained assignment gives all four controls the same Enabled value.
				this.email.Enabled.Value = this.password.Enabled.Value = this.loginButton.Enabled.Value = this.rememberCheckBox.Enabled.Value = value;
			}
		}

		public async Task<CancellableFallible<Unit>> LoginAsync()
		{
			// If either box reports IsDefault, returns Unit without any request.
			if (this.email.IsDefault || this.password.IsDefault)
				return Unit.Default;
			this.Application.UI.HideKeyboard();
			try
			{
				this.IsEnabled = false;
				// Credentials are saved or cleared before the request, so a checked box keeps them
				// even if the login then fails.
				if (this.rememberCheckBox.IsChecked.Value)
					this.Application.Persistence.StoreUserAndPassword(this.email.Text.Value, this.password.Text.Value);
				else this.Application.Persistence.StoreUserAndPassword(null, null);
				var data = new JObject
				{
					{"identifier", this.email.Text.Value},
					{"password", this.password.Text.Value},
					{"withToken", true}
				};
				return await Task.Run(async () =>
				{
					var br = this.PostJSONRoundtripAsync("auth/local", data, false, true);
					// AfterLoginAsync runs only if the post succeeded, and its success is mapped
					// to Unit.
					return await br.SelectMany(authResult => this.AfterLoginAsync(authResult),
						(authResult, success) => Unit.Default);
				});
			}
			catch (TaskCanceledException ne)
			{
				Logger.D(ne);
			}
			finally
			{
				// Runs after every outcome, including the return from inside the try.
				this.IsEnabled = true;
			}

			return Unit.Default;
		}

		/// <summary>
		/// The base raises LoginSuccess and completes at once; overrides that skip the base call do
		/// not raise it.
		/// </summary>
		protected virtual Task OnLoginSuccessAsync(IUser user)
		{
			this.LoginSuccess?.Invoke(this, new UserLoginEventArgs(user));
			return Task.FromResult(0);
		}

		protected override async Task PageLoadedAsync()
		{
			// Not awaited, so the chain login runs alongside the rest of the setup.
			this.CheckIfChainAndLoginAsync(this.Application);
			this.Application.Serial.Controller.Disconnect();
			this.email.Next += LogExtensions.SafeWrap(this.SelectPassword);
			this.email.Enter += LogExtensions.SafeWrapFallibleAsync(this.LoginAsync);
			this.password.Enter += LogExtensions.SafeWrapFallibleAsync(this.LoginAsync);
			this.loginButton.Click += LogExtensions.SafeWrapFallibleAsync(this.LoginAsync);

			var email = this.Application.Persistence.RetrieveUser();
			this.email.Text.Value = email;
			this.password.Text.Value = this.Application.Persistence.RetrievePassword();
			// The button is enabled only while both fields hold non-whitespace text; an email with
			// password "  " keeps it off.
			this.email.Text.CombineLatest(this.password.Text, (e, p) => new {Email = e, Password = p})
				.Select(pair => string.IsNullOrWhiteSpace(pair.Email) || string.IsNullOrWhiteSpace(pair.Password))
				.Not()
				.Link(this.loginButton.Enabled);

			var remember = !string.IsNullOrWhiteSpace(email) && !string.IsNullOrWhiteSpace(this.password.Text.Value);
			this.rememberCheckBox.IsChecked.Value = remember;
			if (!remember)
				return;
			this.Application.UI.HideKeyboard();
			string token = null;
			// Auto-login needs a stored token as well as a stored user and password.
			if (!this.Application.Persistence.TryRetrieveToken(ref token))
				return;
			await LogExtensions.SafeCallAsync(new Func<Task>(this.LoginAsync));
		}

		private void SelectPassword()
		{
			this.password.FocusText();
		}

		[NotNull]
		private AsyncFlow<Unit> AfterLoginAsync(JToken authResult = null)
		{
			// Steps run in order and a failure at any step skips the rest: store token, Helo,
			// fetch user, success hook, Unit.
			return this.FetchAndStoreTokenFlow(authResult)
				.Where(_ => this.Helo())
				.SelectMany(_ => UserController.GetUserDataAsync(this), (a, user) => new {a, user})
				.Where(a => this.OnLoginSuccessAsync(a.user).LiftFlow())
				.Select(a => Unit.Default);
		}

		public event EventHandler<UserLoginEventArgs> LoginSuccess;

		public sealed class UserLoginEventArgs
		{
			public UserLoginEventArgs([NotNull] IUser user)
			{
				this.User = user;
			}

			[NotNull]
			public IUser User { get; }
		}
	}
}
