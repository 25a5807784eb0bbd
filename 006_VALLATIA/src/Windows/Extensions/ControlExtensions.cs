using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Windows.Extensions
{
    /// <summary>
    /// Something whose values are delivered on the thread of a WPF dispatcher.
    /// </summary>
    public interface IDispatchable
    {
        Dispatcher Dispatcher { get; }
    }

    /// <summary>
    /// Observable views of WPF element state. Reads and writes go through the element's
    /// dispatcher, so controllers may use them from any thread.
    /// </summary>
    public static class ControlExtensions
    {
        public static IObservableProperty<bool> VisibleObservable(this UIElement element)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));
            return ObservableProperty.Create(
                getter: () => element.Dispatcher.Invoke(() => element.Visibility == Visibility.Visible),
                setter: value => element.Dispatcher.Invoke(() => element.Visibility = value ? Visibility.Visible : Visibility.Collapsed),
                subscribe: h => descriptor.AddValueChanged(element, h),
                unsubscribe: h => descriptor.RemoveValueChanged(element, h));
        }

        public static IObservableProperty<bool> EnabledObservable(this UIElement element)
        {
            return ObservableProperty.Create<bool, DependencyPropertyChangedEventHandler>(
                getter: () => element.Dispatcher.Invoke(() => element.IsEnabled),
                setter: value => element.Dispatcher.Invoke(() => element.IsEnabled = value),
                subscribe: h => element.IsEnabledChanged += h,
                unsubscribe: h => element.IsEnabledChanged -= h,
                convertHandler: a => (sender, e) => a());
        }

        public static IObservableProperty<string> TextObservable(this PasswordBox box)
        {
            return ObservableProperty.Create<string, RoutedEventHandler>(
                getter: () => box.Dispatcher.Invoke(() => box.Password),
                setter: value => box.Dispatcher.Invoke(() => box.Password = value ?? string.Empty),
                subscribe: h => box.PasswordChanged += h,
                unsubscribe: h => box.PasswordChanged -= h,
                convertHandler: a => (sender, e) => a());
        }

        /// <summary>
        /// Pairs each value with the dispatchable and delivers it on its dispatcher's thread.
        /// </summary>
        public static IObservable<(TD control, T value)> ObserveOnDispatchable<TD, T>(this IObservable<T> observable, TD dispatchable)
            where TD : class, IDispatchable
        {
            return observable.ObserveOnWith(dispatchable, (d, action) =>
            {
                if (d.Dispatcher.CheckAccess()) action();
                else d.Dispatcher.InvokeAsync(action);
            });
        }
    }
}
