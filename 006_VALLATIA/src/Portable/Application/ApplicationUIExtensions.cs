/*
 * Helpers over IApplicationUI: a device name with the user's custom mini label, a precoding flag
 * that follows the controller's tool info, and Invoke/InvokeAsync overloads. Each overload adapts
 * a void action, an async action or a plain function onto the interface's generic Invoke<T> or
 * InvokeAsync<T>, using a throwaway result of 0 where no value exists.
 */
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Reactive;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Application
{
    public static class ApplicationUIExtensions
    {
        public static string CustomMiniName(this IApplicationUI ui, DeviceType deviceType)
        {
            // For example, a localized name containing "884 Mini" has that text replaced by
            // ui.CustomMiniName. Names without it are returned unchanged.
            return deviceType.ToLocalizedString().Replace("884 Mini", ui.CustomMiniName);
        }

        /// <summary>
        /// Precoding is enabled while the connected tool has the PRECODING feature, as the action
        /// choice decides it; the value is set on the UI thread.
        /// </summary>
        public static IDisposable FollowPrecodingFeature(this IApplicationUI ui, SerialController controller)
        {
            // The value is true only with a non-null tool, and when some element of Item2 passes
            // "PRECODING".Contains. A null Item2 yields false through the ?. and == true.
            return controller.ToolInfoObservable.Select(pair => pair.Item1 != null && pair.Item2?.Any("PRECODING".Contains) == true)
                .Link(enabled => ui.Invoke(() => ui.IsPrecodingEnabled().Value = enabled));
        }

        public static void Invoke(this IApplicationUI ui, Action action)
        {
            // The 0 is a throwaway result that lets a void action go through the generic
            // Invoke<int>.
            ui.Invoke<int>(() =>
            {
                action();
                return 0;
            });
        }

        public static Task InvokeAsync(this IApplicationUI ui, Func<Task> action)
        {
            return ui.InvokeAsync<int>(async () =>
            {
                await action();
                return 0;
            });
        }

        /// <summary>
        /// The action runs synchronously inside the delegate, and a completed task with 0 is
        /// returned to fit InvokeAsync&lt;int&gt;.
        /// </summary>
        public static Task InvokeAsync(this IApplicationUI ui, Action action)
        {
            return ui.InvokeAsync<int>(() =>
            {
                action();
                return Task.FromResult(0);
            });
        }

        public static Task<T> InvokeAsync<T>(this IApplicationUI ui, Func<T> action)
        {
            // action runs only when the UI calls the delegate. Its value is wrapped in an already
            // completed task.
            return ui.InvokeAsync<T>(() => Task.FromResult(action()));
        }
    }
}
