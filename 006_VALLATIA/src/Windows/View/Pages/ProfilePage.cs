using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.App;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.View.Controls;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Windows.View.Pages
{
    public abstract class ProfilePage : CrossPage
    {
        public abstract bool HasPendingChanges { get; }

        protected abstract ContentControl CancelButton { get; }

        protected abstract ContentControl CancelButton2 { get; }

        protected abstract ContentControl EditButton { get; }

        protected abstract ContentControl SaveButton { get; }

        private User user;

        protected ProfilePage()
        {
            User = new User();
        }

        public event EventHandler DataLoaded;

        public event EventHandler DataLoading;

        protected abstract Unit LoadDataFromUserObject(User arg);

        protected abstract void SetEditable(bool editable = true);

        public Action<bool> ShowHideWalletTab { get; set; }
        public Action GoToWalletTab { get; set; }

        #region User

        public User User
        {
            get => user;
            protected set
            {
                user = value;
                // The page binds to the current user object, so replacing User also rebinds all
                // bound fields.
                DataContext = user;
            }
        }
        #endregion

        protected static IEnumerable<T> Children<T>(Panel grid) where T : UIElement
        {
            // Falls back to an empty sequence so callers can always enumerate the result.
            return (grid.Children?.OfType<T>()) ?? (new T[] { });
        }

        protected static void SetEditable(Grid grid, bool editable)
        {
            foreach (var c in Children<EditableLabel>(grid))
            {
                c.Editable.Value = editable;
            }
            foreach (var c in Children<CheckBox>(grid))
            {
                c.IsEnabled = editable;
            }
        }

        /// <summary>
        /// Toggles rather than sets state, so every call must be matched by a second call on the
        /// same button. An unmatched call leaves its enabled state and images inverted.
        /// </summary>
        protected static void ToggleButtonContent(ContentControl button)
        {
            button.IsEnabled = !button.IsEnabled;
            if (button.Content is Grid grid)
            {
                foreach (var child in Children<Image>(grid).Where(child => child != null))
                {
                    child.Visibility = child.Visibility.Invert();
                }
            }
        }

        protected async Task CancelAsync()
        {
            SetEditable(false);
            try
            {
                ToggleButtonContent(SaveButton);
                ToggleButtonContent(CancelButton);
                ToggleButtonContent(CancelButton2);

                Logger.D("Getting profile");

                // Where runs LoadDataFromUserObject on the fetched user so the page fields are
                // refilled from the server copy, which discards local edits.
                var flow = this.GetUserDataAsync().Where(user => LoadDataFromUserObject(user));
                // Only failure is acted on here. Success needs no further step because the fields
                // were already reloaded inside the flow.
                if (await flow.Select(_ => new Unit()) is Failed<Unit> failed)
                {
                    // MalformedRequest is taken to mean the session is no longer valid, so the
                    // user signs in again instead of the error being logged.
                    if (failed.Code == ErrorCode.MalformedRequest)
                    {
                        await App.Current.ReauthenticateAsync<CloningPage>();
                        return;
                    }

                    Logger.E($"Error getting profile: {failed.Error} {failed.Code.ToStringEnum()}");
                }
            }
            finally
            {
                // Runs on every path, including the reauthentication return, so the Edit button is
                // toggled back whether or not the reload worked.
                ToggleButtonContent(EditButton);
            }
        }

        protected async Task<CancellableFallible<Unit>> SaveAsync()
        {
            SetEditable(false);
            ToggleButtonContent(SaveButton);
            ToggleButtonContent(CancelButton);
            ToggleButtonContent(CancelButton2);
            // Sent with each save so the server gets the current UI culture name, for example
            // "en-US".
            User.Lang = CultureInfo.CurrentUICulture.Name;
            var flow = this.PostJSONRoundtripAsync("users/myprofile", User.ToJObject(),
                                              string.IsNullOrWhiteSpace(User.Password) && string.IsNullOrWhiteSpace(User.OldPassword))
                           .Select(json => (Fallible: json, User: json.FromJToken<User>()))
                           .Where(a => LoadDataFromUserObject(a.User))
                           .Select(_ => new Unit());

            var serverUser = await flow;
            switch (serverUser)
            {
                case Cancelled<Unit> cancelled:
                    // A cancelled save leaves the page read-only and the Save and Cancel toggles
                    // unreversed.
                    return cancelled;
                case Failed<Unit> failed:
                    var (error, code) = failed;
                    // An "Empty token" error is handled like MalformedRequest and also leads to
                    // reauthentication.
                    if (code == ErrorCode.MalformedRequest || error == "Empty token")
                    {
                        await App.Current.ReauthenticateAsync<CloningPage>();
                    }
                    else if (code.HasValue)
                    {
                        if (code.Value == ErrorCode.InternalServerError)
                        {
                            await Logger.E(code, error);
                        }
                        else
                        {
                            await Logger.E(code, $"Error getting profile: {error} {code.ToStringEnum()}");
                        }
                    }
                    else
                    {
                        await Logger.E(ErrorCode.Unknown, error);
                    }

                    // On failure the page goes back to edit mode and the three buttons are toggled
                    // again, reversing the toggles above so the user can retry.
                    SetEditable(true);
                    ToggleButtonContent(SaveButton);
                    ToggleButtonContent(CancelButton);
                    ToggleButtonContent(CancelButton2);
                    // A failure still returns a Unit success after it has been logged, so callers
                    // can tell only Cancelled apart.
                    return new Unit();

                case Success<Unit> _:
                    ToggleButtonContent(EditButton);
                    return new Unit();
                default:
                    throw new ArgumentOutOfRangeException(nameof(serverUser), serverUser, "Unexpected");
            }
        }

        protected void WithProgress(Action action)
        {
            if (action == null) { throw new ArgumentNullException(nameof(action)); }

            // If action throws, DataLoaded is not raised, so a listener paired to DataLoading gets
            // no end signal.
            OnDataLoading();
            action();
            OnDataLoaded();
        }

        protected async Task WithProgressAsync(Func<Task> action)
        {
            if (action == null) { throw new ArgumentNullException(nameof(action)); }

            OnDataLoading();
            await action();
            OnDataLoaded();
        }

        private void OnDataLoaded() => DataLoaded?.Invoke(this, EventArgs.Empty);

        private void OnDataLoading() => DataLoading?.Invoke(this, EventArgs.Empty);
    }
}
