/*
 * Trims a device choice page's list after a scan and reports whether scanning should stop. An
 * optional breaker is asked first; if it answers true, the consumer gets a null item and nothing
 * is removed. Otherwise, on the UI thread, controllers whose connection type is handled here but
 * whose model was not found are removed. The method then waits one second. It returns true when
 * the breaker stopped it or the token was cancelled during the wait, and false when scanning may
 * continue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.View.Controller
{
	internal sealed class ListCleaner<TC>
		where TC : IControllerForModel<LazyToolInfo>
	{
		private readonly IApplication application;
		[CanBeNull]
		private readonly Func<Task<bool>> breaker;
		private readonly IDeviceChoicePage<TC> page;
		private readonly CancellationToken token;
		private readonly ConnectionType[] types;

		public ListCleaner([CanBeNull] Func<Task<bool>> breaker,
						   CancellationToken token,
						   IDeviceChoicePage<TC> page,
						   IApplication application,
						   params ConnectionType[] types)
		{
			this.breaker = breaker;
			this.token = token;
			this.application = application;
			this.types = types;
			this.page = page;
		}

		public async Task<bool> CleanAsync([NotNull, ItemCanBeNull] HashSet<LazyToolInfo> found, [CanBeNull] IYieldConsumer<LazyToolInfo> consumer)
		{
			// A true result from the breaker skips cleaning and the delay entirely.
			if (await MaybeBreakAsync(consumer, breaker))
				return true;
			return await InnerCleanAsync(found);
		}

		private static async Task<bool> MaybeBreakAsync<T>([CanBeNull] IYieldConsumer<T> consumer, [CanBeNull] Func<Task<bool>> onFirst)
			where T : class
		{
			// With no breaker, cleaning always proceeds.
			if (onFirst == null)
				return false;
			bool breaking = await onFirst.Invoke();
			if (breaking)
				Logger.D("Breaking");
			if (breaking)
				await consumer.YieldAsync(null);
			return breaking;
		}

		private async Task<bool> InnerCleanAsync([NotNull] ICollection<LazyToolInfo> found)
		{
			// The list is changed on the UI thread and under a lock on page.DeviceList, so other
			// code that locks the list sees either the old or the new contents.
			await application.UI.InvokeAsync(() =>
											  {
												  lock (page.DeviceList)
												  {
													  IControllerCollection<LazyToolInfo, TC> deviceList = page.DeviceList;

													  // With controllers A (handled type, found), B
													  // (handled type, not found) and C (other type), only
													  // B is removed. ToList fixes the selection before
													  // RemoveAll changes the collection.
													  var list = deviceList.Where(controller => types.Contains(controller.Model.ConnectionType) &&
																								  !found.Contains(controller.Model))
																			  .ToList();
													  deviceList.RemoveAll(list);
													  deviceList.NotifyDataSetChanged();
													  // When the list ends up empty, the no-device control
													  // is shown; it is not hidden here when devices
													  // remain.
													  if (deviceList.Count == 0)
														  page.NoDeviceControl.Visible.Value = true;
												  }
											  });
			try
			{
				// Cancelling the token during the one-second pause returns true instead of
				// throwing.
				await Task.Delay(1000, token);
			}
			catch (TaskCanceledException)
			{
				return true;
			}
			return false;
		}
	}
}
