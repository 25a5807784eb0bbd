/*
 * Decides where the action choice page leads, based on which features are enabled and on an
 * optional requested next page. A requested page whose feature is enabled goes straight to device
 * choice carrying that page. With no feature enabled, device choice opens without one. Otherwise
 * the cloning, precoding and OBD buttons are set up in that order, and the chain stops at the
 * first button that navigates immediately instead of waiting for a click.
 */
using System;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Pages
{
    public sealed class ActionChoiceController : AbstractController<IPage, CloningPage>
    {
        public ActionChoiceController(ICloningApplication application, IPage page, IButton actionCloningButton, IButton actionPrecodingButton, IButton actionOBDButton,
                                      bool cloningEnabled, bool precodingEnabled, bool obdEnabled, CloningPage nextPage) : base(application, page)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            if (page == null) throw new ArgumentNullException(nameof(page));

            // Cloning alone, or OBD as the only feature, selects a button to navigate at once; for
            // example with only precoding enabled it stays null and all three buttons get click
            // handlers.
            IClickable autoNavigateButton = null;
            if (cloningEnabled) autoNavigateButton = actionCloningButton;
            if (!cloningEnabled && !precodingEnabled && obdEnabled) autoNavigateButton = actionOBDButton;

            // Each type test passes for pages of other types, so only a Main, PrecodingTree or OBD
            // page needs its feature enabled.
            if (nextPage != null && (!(nextPage is CloningPage.Main) || cloningEnabled) &&
                                    (!(nextPage is CloningPage.PrecodingTree) || precodingEnabled) &&
                                    (!(nextPage is CloningPage.OBD) || obdEnabled))
            {
                // Navigation is started from the constructor and not awaited.
                Application.Navigation.NavigateToAsync(new CloningPage.DeviceChoice(true, nextPage));
            }
            else if (!cloningEnabled && !precodingEnabled && !obdEnabled) //01: not really possible, but seems more user-friendly to have it
            {
                Application.Navigation.NavigateToAsync(new CloningPage.DeviceChoice(false));
            }
            else if (SetupControl(actionCloningButton, new CloningPage.Main(), autoNavigateButton)) { }
            else if (SetupControl(actionPrecodingButton, new CloningPage.PrecodingTree(), autoNavigateButton)) { }
            else SetupControl(actionOBDButton, new CloningPage.OBD(), autoNavigateButton);
        }

        private bool SetupControl(IClickable control, CloningPage page, IClickable autoNavigateButton = null)
        {
            if (control == null) throw new ArgumentNullException(nameof(control));
            // Matching the auto-navigate button navigates right away and returns true, so the
            // constructor sets up no further buttons.
            if (control == null || autoNavigateButton != null && control == autoNavigateButton)
            {
                Application.Navigation.NavigateToAsync(page);
                return true;
            }
            // Otherwise the button navigates on click and false lets the constructor continue with
            // the next button.
            control.Click += new Func<Task>(() => Application.Navigation.NavigateToAsync(page)).SafeWrapAsync();
            return false;
        }
    }
}
