/*
 * Connects menu labels to navigation pages and keeps the pressed or current label highlighted. The
 * constructor asks labelForPage for each menu page, drops pages with no label, and gives each
 * remaining label click and mouse handlers. The EEPROM label gets lock handling instead: while its
 * lock property is true a click opens a feature page on the server rather than navigating, and
 * tool-info updates can clear that lock once the connected tool lists the feature. The write label
 * is shown only while the tool lists RESTORE_KEY, and the precoding and OBD labels follow UI
 * settings. Navigated lets outside callers move the highlight after a page change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
// ReSharper disable AccessToModifiedClosure
// ReSharper disable InconsistentNaming
// ReSharper disable PossibleNullReferenceException
// ReSharper disable LocalizableElement

namespace VALLATIA.Portable.Controller.Controls
{
    public static class MenuController
    {
        /// <summary>
        /// Every optional label may be null; each setup method returns early for a null label, so
        /// that menu entry simply gets no behaviour.
        /// </summary>
        public static MenuController<TN, TL> Create<TN, TL>(IApplication<TN> application, Func<TN, TL> labelForPage, ColorData colorData,
                                                            TL writeLabel, TL precodingLabel = null, TL eepromLabel = null, IProperty<bool> eepromLockVisible = null,
                                                            TL obdLabel = null) where TN : class, INavigationPage
                                                                                                    where TL : class, IColorable, IMouse, IControl, IObservableControl<TL>
        {
            return new MenuController<TN, TL>(application, labelForPage, colorData, writeLabel, precodingLabel, eepromLabel, eepromLockVisible, obdLabel);
        }

        /// <summary>
        /// Unpacks the model colour into its alpha, red, green and blue channels for the view call.
        /// </summary>
        public static void SetBackgroundColor(this IColorable colorable, Model.UI.Color color)
        {
            colorable.SetBackgroundColor(color.A, color.R, color.G, color.B);
        }

        public static void SetForegroundColor(this IColorable colorable, Model.UI.Color color)
        {
            colorable.SetForegroundColor(color.A, color.R, color.G, color.B);
        }
    }

    public sealed partial class MenuController<TN, TL>
        where TN : class, INavigationPage
        where TL : class, IColorable, IMouse, IControl, IObservableControl<TL>
    {
        private readonly IApplication<TN> application;
        private readonly ColorData colorData;
        private readonly Func<TN, TL> labelForPage;
        private readonly TL[] labels;

        private TL selectedLabel;

        public MenuController(IApplication<TN> application, Func<TN, TL> labelForPage, ColorData colorData,
                              TL writeLabel, TL precodingLabel, TL eepromLabel, IProperty<bool> eepromLockVisible, TL obdLabel)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            this.application = application;
            this.labelForPage = labelForPage;
            this.colorData = colorData;

            var helper = application.Navigation.Helper;
            // ToDictionary throws if two menu pages return the same label, so each label must map
            // to one page.
            var dictionary = helper.MenuPages.Select(p => (labelForPage(p), p)).Where(t => t.Item1 != null).ToDictionary(t => t.Item1, t => t.Item2);
            labels = dictionary.Keys.ToArray();

            foreach (var pair in dictionary)
            {
                // The EEPROM label navigates to helper.Eeprom when unlocked, not to the page it
                // was paired with; all other labels navigate to their paired page.
                if (pair.Key == eepromLabel) SetupFeatureLabelLock(eepromLabel, helper.Eeprom, "EEPROM", eepromLockVisible);
                else SetupLabel(pair.Key, () => pair.Value);
            }
            SetupFeatureLabelHidden(writeLabel, helper.Write, "RESTORE_KEY");
            SetupLabelVisibility(precodingLabel, application.UI.IsPrecodingEnabled());
            SetupLabelVisibility(obdLabel, application.UI.IsOBDEnabled());
        }

        public void Navigated(TN page)
        {
            // Runs on the UI thread; a page with no label leaves the current highlight unchanged.
            application.UI.Invoke(() =>
            {
                var label = labelForPage(page);
                if (label != null) SetSelected(label);
            });
        }

        // NOT cancellable!
        private Task NavigateToAsync(TN page)
        {
            return Task.Run(async () =>
            {
                // Login pages clear cookies and log out before navigation.
                if (page.IsLogin || page.IsEmailLogin)
                {
                    EmailLoginController.ClearCookiesAndLogout(application);
                }

                // With no last-used tool, a main page is replaced by the page before it, or by the
                // first page if there is none.
                if (application.Serial.Controller.LastUsed.Item1 == null && page.IsMainPage)
                {
                    await application.Navigation.NavigateToAsync(application.Navigation.Helper.GetPreviousPage(page) ?? application.Navigation.Helper.FirstPage);
                }
                else await application.Navigation.NavigateToAsync(page);

                // Runs only after navigation completes, so the progress indicator stays up during
                // it.
                application.UI.ProgressState = ProgressState.Hidden;
            });
        }

        private void SetSelected(TL selected)
        {
            // The field is set at once so later repaints use it; the repaint itself is queued to
            // the UI thread.
            selectedLabel = selected ?? throw new ArgumentNullException(nameof(selected));
            application.UI.Invoke(() =>
            {
                SetForegrounds();
                SetBackgrounds();
            });
        }

        private void SetupFeatureLabelHidden(TL label, TN page, string feature)
        {
            if (label == null || page == null) return;
            // Visible only when a tool is present and its feature list contains the feature; a
            // null list hides the label.
            application.Serial.Controller.ToolInfoObservable.Select(pair => pair.Item1 != null && pair.Item2?.Contains(feature) == true).ObserveOn(label).Link((l, value) =>
            {
                l.Visible.Value = value;
            });
        }

        private void SetupFeatureLabelLock(TL label, TN page, string feature, IProperty<bool> lockVisible)
        {
            if (label == null || page == null) return;
            // A missing lock property defaults to locked.
            if (lockVisible == null) lockVisible = new ObservableProperty<bool>(true);
            label.Click += new Func<Task>(async () =>
            {
                if (lockVisible.Value)
                {
                    if (feature == "PRECODING")
                    {
                        // Answering No leaves the click without opening the link.
                        if (await application.UI.AskAsync(Loc.Precoding_kit_link_menu, Question.YesNo) == false) return;
                    }

                    // The culture name, such as en-US, selects the page language.
                    string uri = ServerSettings.Uri + "/feature_detail/" + feature + "/" + System.Globalization.CultureInfo.CurrentUICulture.Name;
                    application.UI.OpenUrl(uri);
                }
                else await NavigateToAsync(page);
            }).SafeWrapAsync();
            // MouseDown highlights immediately; MouseUp repaints again with the same selection.
            label.MouseDown += (sender, e) => { SetSelected(label); };
            label.MouseUp += (sender, e) =>
            {
                SetForegrounds();
                SetBackgrounds();
            };
            // The lock should show when no tool is present or its feature list lacks the feature.
            application.Serial.Controller.ToolInfoObservable.Select(pair => (pair, showLock: pair.Item1 == null || pair.Item2?.Contains(feature) != true)).Select(t => t.showLock).ObserveOn(label).Link((l, value) =>
            {
                // Only writes while locked, so the lock can be lowered here but never raised
                // again.
                if (lockVisible.Value) lockVisible.Value = value;
            });
        }

        private void SetupLabel(TL label, Func<TN> page)
        {
            if (label == null) return;
            // The page function is called at click time, not when the handler is attached.
            label.Click += new Func<Task>(() => NavigateToAsync(page())).SafeWrapAsync();
            label.MouseDown += (sender, e) => { SetSelected(label); };
            label.MouseUp += (sender, e) =>
            {
                SetForegrounds();
                SetBackgrounds();
            };
        }

        private void SetupLabelVisibility(TL label, IObservableProperty<bool> visible)
        {
            if (label == null) return;
            // A missing visibility property keeps the label hidden.
            if (visible == null) visible = new ObservableProperty<bool>(false);
            ((IObservable<bool>) visible).Link(label.Visible);
        }
    }
}
