/*
 * Handles email login and logout. Logout clears the stored token and the HTTP cookies. The login
 * controller posts the credentials, then fetches a token, performs a handshake with it, stores it,
 * loads the user and raises LoginSuccess, and it keeps the inputs disabled while this runs. When
 * the page loads, saved credentials are restored, and a login starts automatically if they were
 * remembered and a token is stored.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Messages;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.View.Pages;
using Newtonsoft.Json.Linq;
using IUser = VALLATIA.Portable.Model.IUser;

namespace VALLATIA.Portable.Controller.Pages
{
    public static class EmailLoginController
    {
        public static void ClearCookiesAndLogout(IApplication application)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            // An HttpRequestException from either call is ignored so callers carry on. If
            // StoreToken throws, the cookies are not cleared.
            try
            {
                application.Persistence.StoreToken(null);
                HttpClientExtensions.ClearCookies();
            }
            catch (HttpRequestException)
            {
            }
        }
    }

    public abstract class EmailLoginController<TN> : AbstractController<IPage, TN> where TN : struct, INavigationPage
    {
        private readonly IHintedTextBox email;
        private readonly IButton loginButton;
        private readonly IHintedTextBox password;
        private readonly ICheckBox rememberCheckBox;

        protected EmailLoginController(IApplication<TN> application, IPage page, IHintedTextBox email, IHintedTextBox password, IButton loginButton, ICheckBox rememberCheckBox) : base(application, page)
        {
            this.email = email ?? throw new ArgumentNullException(nameof(email));
            this.password = password ?? throw new ArgumentNullException(nameof(password));
            this.loginButton = loginButton ?? throw new ArgumentNullException(nameof(loginButton));
            this.rememberCheckBox = rememberCheckBox ?? throw new ArgumentNullException(nameof(rememberCheckBox));
        }

        public event EventHandler<UserLoginEventArgs> LoginSuccess;

        /// <summary>
        /// Write-only; it applies the same value to all four inputs at once.
        /// </summary>
        private bool IsEnabled
        {
            set
            {
                email.Enabled.Value = password.Enabled.Value = loginButton.Enabled.Value = rememberCheckBox.Enabled.Value = value;
            }
        }

        public async Task<CancellableFallible<Unit>> LoginAsync()
        {
            // Empty or default fields return default(Unit) at once, without disabling inputs or
            // contacting the server.
            if (email.IsDefault || password.IsDefault)
            {
                return default(Unit);
            }
            Application.UI.HideKeyboard();
            try
            {
                // The inputs stay disabled for the whole attempt; the finally block enables them
                // again after success, failure or cancellation.
                IsEnabled = false;
                if (rememberCheckBox.IsChecked.Value)
                {
                    Application.Persistence.StoreUserAndPassword(email.Text.Value, password.Text.Value);
                }
                else
                {
                    // Unchecking remember also erases any previously saved credentials.
                    Application.Persistence.StoreUserAndPassword(null, null);
                }
                var data = new JObject
                {
                    {"identifier", email.Text.Value},
                    {"password", password.Text.Value}
                };

                // The auth response body is not inspected. Once auth/local succeeds,
                // AfterLoginAsync runs with the application's current HTTP client, and its outcome
                // is mapped to Unit.
                return await Task.Run(async () =>
                {
                    var result =
                        HttpClientJSONExtensions
                            .PostJSONRoundtripAsync("auth/local", data, CancellationToken.None, null, false);

                    return await result
                        .SelectMany(authResult => AfterLoginAsync(Application.Http.GetClient()),
                        (authResult, success) => default(Unit));
                });

            }
            catch (TaskCanceledException e)
            {
                // Cancellation is logged at debug level and falls through to the default(Unit)
                // return below.
                Logger.D(LogTag.Server, e);
            }
            finally
            {
                IsEnabled = true;
            }
            return default(Unit);
        }

        /// <summary>
        /// Raises LoginSuccess synchronously and returns a completed task; overrides can add work
        /// after login.
        /// </summary>
        protected virtual Task OnLoginSuccessAsync(IUser user)
        {
            LoginSuccess?.Invoke(this, new UserLoginEventArgs(user));
            return Task.FromResult(0);
        }

        protected override async Task PageLoadedAsync()
        {
            // The serial link is disconnected before the login page wires its handlers.
            Application.Serial.Controller.Disconnect();
            email.Next += Logger.SafeWrap(SelectPassword);
            email.Enter += Logger.SafeWrapFallibleAsync(LoginAsync);
            password.Enter += Logger.SafeWrapFallibleAsync(LoginAsync);
            loginButton.Click += Logger.SafeWrapFallibleAsync(LoginAsync);
            var email1 = Application.Persistence.RetrieveUser();
            this.email.Text.Value = email1;
            password.Text.Value = Application.Persistence.RetrievePassword();

            // The button is enabled only when both fields hold non-whitespace text. For example,
            // email "a@b" with password "   " gives true, and after Not the button is disabled.
            email.Text.CombineLatest(password.Text, (e, p) => new {Email = e, Password = p})
                .Select(pair => string.IsNullOrWhiteSpace(pair.Email) || string.IsNullOrWhiteSpace(pair.Password))
                .Not()
                .Link(loginButton.Enabled);
            // Remember is checked only when both the saved user and the saved password are
            // non-empty. An automatic login also needs a stored non-whitespace token; a missing
            // token maps to false through OrDefault.
            bool remember = !string.IsNullOrWhiteSpace(email1) && !string.IsNullOrWhiteSpace(password.Text.Value);
            rememberCheckBox.IsChecked.Value = remember;
            if (!remember) return;
            Application.UI.HideKeyboard();
            if (Application.Persistence.RetrieveToken().Fmap(t => !string.IsNullOrWhiteSpace(t)).OrDefault())
            {
                await Logger.SafeCallAsync(LoginAsync);
            }
        }

        /// <summary>
        /// Each step runs only after the previous one succeeds. The token is stored only after the
        /// handshake with it succeeds, and LoginSuccess fires only after the user data loads.
        /// </summary>
        private AsyncFlow<Unit> AfterLoginAsync(Client client)
        {
            return
                from tokenString in HttpClientExtensions.GetRoundtripAsync("users/token")
                from token in AsyncFlow.LiftFlow(TokenParser.TryGetToken(tokenString))
                from helo in
                    VALLATIA.Portable.Shared.Server.HttpClientJSONExtensions.MessageRoundtripAsync(EmptyMessage.PC, CancellationToken.None, client,
                        token)
                where AsyncFlow.InjectCode(() => Application.Persistence.StoreToken(token))
                from user in UserController.GetUserDataAsync(token)
                where AsyncFlow.LiftFlow(OnLoginSuccessAsync(user))
                select default(Unit);
        }

        public sealed class UserLoginEventArgs
        {
            public UserLoginEventArgs(IUser user)
            {
                User = user;
            }

            public IUser User { get; }
        }

        private void SelectPassword()
        {
            password.FocusText();
        }
        /// <summary>
        /// Ignores authResult and starts the post-login sequence with the application's current
        /// HTTP client.
        /// </summary>
        private AsyncFlow<Unit> aux(JToken authResult)
        {
            return AfterLoginAsync(Application.Http.GetClient());
        }
    }
}
