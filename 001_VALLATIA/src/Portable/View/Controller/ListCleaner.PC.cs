/*
 * Runs one cleanup step of a device-discovery loop. It first asks an optional breaker whether to
 * stop; if the answer is yes, it yields null into the consumer and reports a stop. Otherwise, on
 * the UI thread, it removes from the page's device list every controller whose connection type is
 * one of the given types but whose model is absent from the found set. It shows the no-device
 * control if the list ends up empty, then pauses one second. CleanAsync returns true when the
 * caller should stop, either because of the breaker or because of cancellation during the pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

// ReSharper disable once CheckNamespace
namespace VALLATIA.Portable.View.Controller
{
    internal sealed class ListCleaner<TC>
        where TC : IControllerForModel<LazyToolInfo>
    {
        private readonly IApplication application;
        private readonly Func<Task<bool>> breaker;
        private readonly IDeviceChoicePage<TC> page;
        private readonly CancellationToken token;
        private readonly ConnectionType[] types;

        public ListCleaner(
            Func<Task<bool>> breaker,
            CancellationToken token,
            IDeviceChoicePage<TC> page,
            IApplication application,
            params ConnectionType[] types)
        {
            this.breaker = breaker;
            this.token = token;
            this.page = page;
            this.application = application;
            this.types = types;
        }

        public async Task<bool> CleanAsync(
            HashSet<LazyToolInfo> found,
            IYieldConsumer<LazyToolInfo> consumer)
        {
            if (await MaybeBreakAsync(consumer, breaker))
            {
                return true;
            }

            return await InnerCleanAsync(found);
        }

        /// <summary>
        /// A null breaker means never break. The class constraint on T is what allows null to be
        /// yielded as an item.
        /// </summary>
        private static async Task<bool> MaybeBreakAsync<T>(IYieldConsumer<T> consumer, Func<Task<bool>> onFirst)
            where T : class
        {
            if (onFirst == null)
            {
                return false;
            }

            bool breaking = await onFirst.Invoke();
            if (breaking)
            {
                Logger.D(LogTag.Serial, "Breaking");
            }

            // We are called before blocking iterator reads an item
            // Breaking iterator
            if (breaking)
            {
                // Pushing null wakes the consumer's reader so it can end. The true result then
                // makes CleanAsync skip the cleanup.
                await consumer.YieldAsync(null);
            }

            return breaking;
        }

        private async Task<bool> InnerCleanAsync(ICollection<LazyToolInfo> found)
        {
            // Remove those which were lost
            await application.UI.InvokeAsync(() =>
            {
                // Locking the list object keeps the filter and the removal together against other
                // code that locks the same list.
                lock (page.DeviceList)
                {
                    var devList = page.DeviceList;
                    // Example: if types holds only type X, a list of P (X, found), Q (X, not
                    // found) and R (another type, not found) loses only Q. An empty types array
                    // removes nothing.
                    var except = devList
                        .Where(controller => types.Contains(controller.Model.ConnectionType))
                        .Where(controller => !found.Contains(controller.Model))
                        .ToList();
                    devList.RemoveAll(except);

                    devList.NotifyDataSetChanged();

                    if (devList.Count == 0)
                    {
                        page.NoDeviceControl.Visible.Value = true;
                    }
                }
            });

            try
            {
                // Cancellation during the pause surfaces as TaskCanceledException and becomes a
                // stop result. A full second without cancellation returns false so the caller
                // continues.
                await Task.Delay(TimeSpan.FromSeconds(1), token);
            }
            catch (TaskCanceledException)
            {
                return true;
            }

            return false;
        }
    }
}
