/*
 * Base controller for a profile page with two child views, personal data and products, each driven
 * by its own sub-controller. The constructor subscribes to the page's edit, cancel, save,
 * register, next and child-loaded events, wrapping each handler with LogExtensions.SafeWrapAsync.
 * User data reaches both children through LoadDataFromUserObject, after either a reload or a save
 * response. It leaves through the merged User property when saving or registering. Save and
 * register share SaveOrRegisterAsync, which runs under an async lock and the loading indicator,
 * validates the user, posts JSON and reports the outcome to the subclass through AfterSaveAsync.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Portable.Controller.Old
{
	public abstract class ProfileController<TP, TK, TNK> : AbstractController<TP, CloningPage>, IProfileController, IServerUtils
		where TP : class, IProfilePage<TK, TNK>
		where TK : IBranolioController, IEditable, IEditableControllerForModel<BranolioTool>
		where TNK : IEditableControllerForModel<NonBranolioTool>, IEditable
	{
		private readonly ICloningApplication application;

		/// <summary>
		/// Shared by save and register, so both kinds of request pass through the same lock.
		/// </summary>
		private readonly AsyncLock saveOrRegisterLock = new AsyncLock();

		/// <summary>
		/// Set when the first child view loads. Once it is set, every later child load calls
		/// PageAndChildrenLoadedAsync, because the flag is never cleared.
		/// </summary>
		private bool firstChildLoaded;

		protected ProfileController(
			ICloningApplication application,
			TP page,
			ProfilePageKind profilePageKind)
			: base(application, page)
		{
			this.application = application;
			this.DataController = new MyDataController(application, page.MyData, profilePageKind);
			this.ProductsController = new MyProductsController<TK, TNK>(application, page.MyProducts, profilePageKind);
			page.MyData.PageLoaded += LogExtensions.SafeWrapAsync(this.ChildLoadedAsync);
			page.MyProducts.PageLoaded += LogExtensions.SafeWrapAsync(this.ChildLoadedAsync);
			page.Edit += LogExtensions.SafeWrapAsync(this.EditAsync);
			page.Cancel += LogExtensions.SafeWrapAsync(this.CancelAsync);
			page.Save += LogExtensions.SafeWrapAsync(this.SaveAsync);
			page.Register += LogExtensions.SafeWrapAsync(this.RegisterAsync);
			page.Next += LogExtensions.SafeWrapAsync(this.NextAsync);
		}

		public abstract bool HasPendingChanges { get; }

		IServerUtilsApplication IServerUtils.Application => this.Application;

		/// <summary>
		/// Combines the users held by the two child controllers. SaveOrRegisterAsync reads it once
		/// and changes that result before serializing it.
		/// </summary>
		protected User User => this.DataController.User.Merge(this.ProductsController.User);

		protected MyDataController DataController { get; }

		private MyProductsController<TK, TNK> ProductsController { get; }

		[NotNull]
		protected Task NextAsync() => this.Page.GotoNextAsync();

		[NotNull]
		protected Task GotoTabAsync(int tabId) => this.Page.GotoTabAsync(tabId);

		protected sealed override Task PageLoadedAsync()
		{
			return this.GetModelsCachedFlow();
		}

		/// <summary>
		/// Fetches the user from the server and, if a tool is given, puts that tool first in the
		/// user's tool list. On failure, MaybeReauthenticateAsync is called with gotoMain true, so
		/// a non-login error also navigates to DeviceChoice.
		/// </summary>
		protected async Task ReloadUserAsync(BranolioTool info = null)
		{
			var user = await UserController.GetUserDataAsync(this);
			if (info != null)
			{
				user = user.Select(u =>
				{
					// Any existing tool with the same Serial and Model is removed first. A tool
					// with serial S and model M therefore appears once, at index 0, not twice.
					var branolioTool = u.BranolioTools.FirstOrDefault(t => t.Serial == info.Serial && t.Model == info.Model);
					if (branolioTool != null)
					{
						u.BranolioTools.Remove(branolioTool);
					}

					u.HasBranolioTools = true;
					u.BranolioTools.Insert(0, info);
					return u;
				});
			}

			var loaded = user.Select(this.LoadDataFromUserObject);
			await this.MaybeReauthenticateAsync(loaded, true);
		}

		[NotNull]
		protected async Task SetEditableAsync(bool editable)
		{
			this.Page.SetEditable(editable);
			await this.DataController.SetEditableAsync(editable);
			await this.ProductsController.SetEditableAsync(editable);
		}

		[NotNull]
		protected async Task WithProgressAsync([NotNull] Func<Task> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			// Runs on the UI thread. The finally block hides the indicator even if the action
			// throws, and a null task from the action is accepted.
			await this.Application.UI.InvokeAsync(async () =>
			{
				try
				{
					this.Page.LoadingIndicator.Visible.Value = true;
					var task = action();
					if (task != null)
					{
						await task;
					}
				}
				finally
				{
					this.Page.LoadingIndicator.Visible.Value = false;
				}
			});
		}

		[NotNull, ItemCanBeNull]
		private AsyncFlow<Unit> InnerRegisterAsync([NotNull] JObject jobject, bool log)
		{
			// The response body is discarded; only success or failure of the flow is kept.
			return this.PostJSONRoundtripAsync("auth/local/register", jobject, log, true)
				.Select(success => default(Unit));
		}

		[NotNull, ItemNotNull]
		private Task CancelAsync()
		{
			return this.WithProgressAsync(async () =>
			{
				await this.SetEditableAsync(false);
				await this.ReloadUserAsync();
			});
		}

		[NotNull, ItemNotNull]
		private async Task ChildLoadedAsync()
		{
			if (this.firstChildLoaded)
			{
				await this.PageAndChildrenLoadedAsync();
			}
			else
			{
				this.firstChildLoaded = true;
			}
		}

		protected abstract Task PageAndChildrenLoadedAsync();

		[NotNull]
		private Task EditAsync()
		{
			return this.SetEditableAsync(true);
		}

		[NotNull, ItemCanBeNull]
		private AsyncFlow<Unit> InnerSaveAsync([NotNull] JObject jobject, bool log)
		{
			// The response is parsed as a User and loaded into both children, so the page shows
			// what the server stored.
			return this.PostJSONRoundtripAsync("users/myprofile", jobject, log, false)
				.Select(json => new { json, newuser = json.FromJToken<User>() })
				.Select(a => this.LoadDataFromUserObject(a.newuser));
		}

		[NotNull, ItemNotNull]
		private Unit LoadDataFromUserObject([NotNull] IUser arg)
		{
			// Empty accessory lists become null for display. SaveOrRegisterAsync restores an empty
			// list for models containing "mini" before sending.
			foreach (var branolioTool in arg.BranolioTools)
			{
				if (branolioTool.Accessories?.Count == 0)
				{
					branolioTool.Accessories = null;
				}
			}

			Logger.D("Profile is " + arg.ToChromaticString());
			this.DataController.LoadDataFromUserObject(arg);
			this.ProductsController.LoadDataFromUserObject(arg);

			return default(Unit);
		}

		[NotNull, ItemNotNull]
		private async Task<bool?> MaybeReauthenticateAsync([NotNull] CancellableFallible<Unit> loaded, bool gotoMain)
		{
			switch (loaded)
			{
				case Cancelled<Unit> cancelled:
					return null;

				case Failed<Unit> failed:
					var (error, errc) = failed;
					// A missing login or an "Empty token" message triggers reauthentication only,
					// with no logging and no navigation.
					if (errc == ErrorCode.NotLoggedIn || error == "Empty token")
					{
						await this.application.ReauthenticateAsync();
						return false;
					}

					// An error without a code is logged under ErrorCode.Generic.
					if (errc == null)
					{
						await Logger.E(ErrorCode.Generic, error);
					}
					else if (errc == ErrorCode.LoginTimedOutLongAgo)
					{
						await Logger.E(errc, error);
					}
					else
					{
						await Logger.E(errc, "Error getting profile: " + error + " " + errc.ToStringEnum());
					}

					if (gotoMain)
					{
						await this.Application.Navigation.NavigateToAsync(new CloningPage.DeviceChoice());
					}

					return false;

				case Success<Unit> success:
					return true;

				default:
					throw new ArgumentOutOfRangeException(nameof(loaded), loaded, "Unexpected");
			}
		}

		[NotNull]
		private Task PreviousAsync()
		{
			return this.Page.GotoPreviousAsync();
		}

		[NotNull, ItemNotNull]
		private Task RegisterAsync()
		{
			return this.SaveOrRegisterAsync(this.InnerRegisterAsync);
		}

		[NotNull, ItemNotNull]
		private Task SaveAsync()
		{
			return this.SaveOrRegisterAsync(this.InnerSaveAsync);
		}

		[NotNull, ItemNotNull]
		private async Task SaveOrRegisterAsync(
			[NotNull] Func<JObject, bool, AsyncFlow<Unit>> inner)
		{
			if (inner == null)
			{
				throw new ArgumentNullException(nameof(inner));
			}

			Logger.G("Acquiring lock");
			await this.saveOrRegisterLock.TryLockedAsync(async () =>
			{
				Logger.G("Acquired lock");
				await this.WithProgressAsync(async () =>
				{
					var user = this.User;

					// RegisteredFrom is filled in only when blank, so an existing value is kept.
					if (string.IsNullOrWhiteSpace(user.RegisteredFrom))
					{
						user.RegisteredFrom = this.application.RegisteredFrom;
					}

					// The language sent is the current UI culture name.
					user.Lang = CultureInfo.CurrentUICulture.Name;

					foreach (var branolioTool in user.BranolioTools)
					{
						// A null Model yields null here, which fails the == true test, so the tool
						// is skipped. The match is case-sensitive.
						if (branolioTool.Model?.Contains("mini") == true)
						{
							branolioTool.Accessories =
								branolioTool.Accessories ?? new List<Accessory>();
						}
					}

					// Serialized before CheckUserAsync runs, so the request carries the user as it
					// stood at this point.
					var jobject = user.ToJObject();

					// True only when all three password fields are blank. It is passed as the
					// second, log, argument of the inner request function.
					bool doPassword = string.IsNullOrWhiteSpace(user.Password)
						&& string.IsNullOrWhiteSpace(user.OldPassword)
						&& string.IsNullOrWhiteSpace(user.ConfirmPassword);

					var checkUser = await user.CheckUserAsync(this);
					switch (checkUser)
					{
						// On a data error, the page goes back one tab and the error is logged;
						// AfterSaveAsync is not called.
						case UserCheckResult.DataError dataError:
							await this.PreviousAsync();
							await Logger.E(dataError.Code, dataError.Error);
							break;

						case UserCheckResult.ModelListFetchError modelListFetchError:
							await this.application.Navigation.ModelListFetchErrorAsync(
								modelListFetchError.Error,
								modelListFetchError.Code);
							break;

						case UserCheckResult.Ok ok:
							var reloaded = await inner(jobject, doPassword);
							var loaded = await this.MaybeReauthenticateAsync(reloaded, false);
							// A cancelled request leaves the page as it is, without notifying the
							// subclass.
							if (loaded != null)
							{
								await this.AfterSaveAsync(loaded.Value);
							}

							break;

						// On a products error, the page moves to the next tab, the rejected tools
						// are marked and the list is refreshed. The subclass is then told the save
						// failed.
						case UserCheckResult.ProductsError productsError:
							await this.NextAsync();
							this.ProductsController.RedBranolioTools(productsError.WrongTools);
							this.ProductsController.NotifyDataSetChanged();
							await this.AfterSaveAsync(false);
							break;

						default:
							throw new ArgumentOutOfRangeException(nameof(checkUser), checkUser, "Unexpected");
					}
				});
			});
		}

		[NotNull, ItemNotNull]
		protected abstract Task AfterSaveAsync(bool success);
	}
}
