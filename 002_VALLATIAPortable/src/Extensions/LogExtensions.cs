using System;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.Extensions
{
    /// <summary>
    /// Wraps handlers so that an exception they throw is logged instead of ending the program.
    /// </summary>
    public static class LogExtensions
    {
        /// <summary>
        /// Time, level, tag, code and message.
        /// </summary>
        public const string LogFormatString = "{0,-12} {1,-7} {2,-12} {3,-12} {4}";

        /// <summary>
        /// The level as the title of the message box that shows an entry.
        /// </summary>
        public static string ToLocalizedString(this LogLevel level) => level == LogLevel.Error ? Properties.Loc.Error : level.ToString();

        public static EventHandler SafeWrap(this Action action) => (sender, e) =>
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Logger.E(exception);
            }
        };

        public static EventHandler SafeWrapAsync(this Func<Task> action) => async (sender, e) => await SafeCallAsync(action);

        /// <summary>
        /// A failure of the wrapped call is logged with its code, so the user is told of it.
        /// </summary>
        public static EventHandler SafeWrapFallibleAsync<T>(this Func<Task<CancellableFallible<T>>> action) => async (sender, e) =>
            await SafeCallAsync(async () =>
            {
                if (await action() is Failed<T> failed)
                    await Logger.E(failed.Code, failed.Error);
            });

        public static async Task SafeCallAsync(this Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception exception)
            {
                await Logger.E(exception);
            }
        }
    }
}
