using System.Threading.Tasks;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;

namespace VALLATIA.DroidLibrary.Util
{
	public static class ChainLoginExtensions
	{
		/// <summary>
		/// Signs in with the token handed over by the app that started this one: the token is
		/// stored and renewed with the server, then the app goes on to the action choice. A token
		/// the server refuses is dropped, the error told, and the app goes back to its first page.
		/// </summary>
		public static Task TryLoginWithChainData(this IServerUtils utils, ICloningApplication application, string chainData) =>
			LogExtensions.SafeCallAsync(async () =>
			{
				application.Persistence.StoreToken(chainData);
				CancellableFallible<Unit> renewed = await utils.FetchAndStoreTokenFlow().Select(_ => Unit.Default);
				if (renewed is Success<Unit>)
				{
					await application.Navigation.NavigateToAsync(new CloningPage.ActionChoice());
					return;
				}
				application.Persistence.StoreToken(null);
				if (renewed is Failed<Unit> failed)
					await Logger.E(failed.Code, failed.Error);
				await application.Navigation.NavigateToAsync(application.Navigation.Helper.FirstPage);
			});
	}
}
