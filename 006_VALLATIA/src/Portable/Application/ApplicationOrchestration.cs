/*
 * Keeps the shell UI's battery indicator, device label and back button in step with the connected
 * tool and the navigation state. Start checks its inputs, derives a back flag from the current
 * view, and combines it with the battery state, current page and tool info from the serial
 * controller. Each time the combined values arrive, the lambda sets the UI properties inside
 * UI.InvokeAsync. The IDisposable returned by Link is handed to the caller, who holds the
 * subscription.
 */
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;
using System;

namespace VALLATIA.Portable.Application
{
    public static class ApplicationOrchestration
    {
        public static IDisposable Start<TN>(IApplication<TN> application)
            where TN : class, INavigationPage
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            if (application.UI == null)
                throw new ArgumentNullException(nameof(application.UI));

            // A fixed false source for views that are not EEPROM pages, so every view maps to some
            // boolean stream.
            IObservable<bool> alwaysFalse = new ObservableProperty<bool>(false);
            // Each view maps to its own CanGoBack stream when it is an IEepromPage; the result
            // selector drops the view and keeps only the boolean.
            IObservable<bool> canGoBack = application.Navigation.CurrentView.SelectMany(
                view => view is IEepromPage page ? page.CanGoBack : alwaysFalse,
                (view, result) => result);

            return ObservableExtensions.Link(
                SerialController.BatteryStateObservable.CombineLatest(
                    application.Navigation.CurrentPage,
                    application.Serial.Controller.ToolInfoObservable,
                    canGoBack),
                async (state, page, toolInfo, canGoBack1) =>
                {
                    await application.UI.InvokeAsync(() =>
                    {
                        // A null Item1 clears both the battery state and the device label,
                        // whatever page is shown.
                        ToolInfo tool = toolInfo.Item1;
                        if (tool == null)
                        {
                            application.UI.BatteryState = null;
                            application.UI.DeviceLabel = "";
                        }
                        else
                        {
                            // Profile pages hide the battery. The localized device name appears
                            // only on the main page and EEPROM pages, and is empty elsewhere.
                            application.UI.BatteryState = page.IsProfile ? null : state;
                            application.UI.DeviceLabel = page.IsMainPage || page.IsEeprom ? ApplicationUIExtensions.CustomMiniName(application.UI, tool.Type) : "";
                        }

                        // The page part is true only for email login, registration and
                        // missing-data pages, and false when page is null. An EEPROM page that can
                        // go back also shows the button.
                        bool backButtonVisibleState = page != null ? page.IsEmailLogin || page.IsRegistration || page.IsMissingData : false;
                        application.UI.BackButtonVisibility = backButtonVisibleState || canGoBack1;
                    });
                });
        }
    }
}
