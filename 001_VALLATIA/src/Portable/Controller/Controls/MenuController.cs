/*
 * Binds menu labels to navigation pages. Each label whose page mapping is not null navigates on
 * click and shows pressed colours while the mouse is down; the selected label is repainted when
 * Navigated reports a page. The write label and the EEPROM label follow the serial controller's
 * tool and feature streams: the write label is shown only while the feature is present, and the
 * EEPROM label either navigates or opens the feature's web page depending on the lock flag.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.View.Controller;
using VALLATIA.Portable.Controller.Pages;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Portable;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Server;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Properties;

namespace VALLATIA.Portable.Controller.Controls
{
    public static class MenuController
    {
        public static MenuController<TN, TL> Create<TN, TL>(
            IApplication<TN> application,
            bool isMobile, 
            Func<TN, TL> labelForPage,
            ColorData colorData,
            TL writeLabel,
            TL eepromLabel = null, 
            IProperty<bool> lockVisible = null)
            where TN : struct, INavigationPage
            where TL : class, IColorable, IMouse, IControl, IObservableControl<TL>
        {
            return new MenuController<TN, TL>(application, labelForPage, colorData, writeLabel, eepromLabel, lockVisible);
        }
        /// <summary>
        /// Unpacks a System.Drawing.Color into the alpha, red, green and blue components that
        /// IColorable takes.
        /// </summary>
        public static void SetBackgroundColor(this IColorable colorable, Color color)
        {
            colorable.SetBackgroundColor(color.A, color.R, color.G, color.B);
        }
        public static void SetForegroundColor(this IColorable colorable, Color color)
        {
            colorable.SetForegroundColor(color.A, color.R, color.G, color.B);
        }
    }
    public sealed partial class MenuController<TN, TL> where TN : struct, INavigationPage
    where TL : class, IColorable, IMouse, IControl, IObservableControl<TL>
    {
        private readonly IApplication<TN> application;
        private readonly ColorData colorData;
        private readonly Func<TN, TL> labelForPage;
        /// <summary>
        /// Every label that mapped to a menu page, including the EEPROM label if it has a page
        /// mapping.
        /// </summary>
        private readonly TL[] labels;
        /// <summary>
        /// Set only through SetSelected, which rejects null.
        /// </summary>
        private TL selectedLabel;

        public MenuController(IApplication<TN> application, Func<TN, TL> labelForPage,
            ColorData colorData,
            TL writeLabel,
            TL eepromLabel,
            IProperty<bool> lockVisible)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            this.labelForPage = labelForPage;
            this.colorData = colorData;
            var helper = application.Navigation.Helper;
            // Pages whose label is null are dropped. For example, pages A, B, C mapping to L1,
            // null, L2 give {L1: A, L2: C}. ToDictionary throws ArgumentException if two pages
            // share one label.
            var labelsToPages = helper.MenuPages.Select(p => Tuple.Create(labelForPage(p), p)).Where(t => t.Item1 != null).ToDictionary(t => t.Item1, t => t.Item2);

            labels = labelsToPages.Keys.ToArray();

            foreach (var pair in labelsToPages)
            {
                // The EEPROM label is skipped here so it gets only the lock-aware click handler
                // from SetupFeatureLabelLock, not a second plain navigation handler.
                if (pair.Key == eepromLabel)
                {
                    continue;
                }
                // The page is passed as a lambda over the loop variable; C# foreach gives each
                // iteration its own variable, so each label keeps its own page.
                SetupLabel(pair.Key, () => pair.Value);
            }

            // Only visibility is bound here; the write label navigates only if it also appeared in
            // the page mapping above.
            SetupFeatureLabel(writeLabel, helper.Write, "RESTORE_KEY");
            SetupFeatureLabelLock(eepromLabel, helper.Eeprom, "EEPROM", lockVisible);
        }

        /// <summary>
        /// Runs on the UI thread; a page with no label leaves the current selection unchanged.
        /// </summary>
        public void Navigated(TN page)
        {
            application.UI.Invoke(() =>
            {
                var selected = labelForPage(page);
                if (selected != null)
                {
                    SetSelected(selected);
                }
            });
        }

        /// <summary>
        /// Runs on the thread pool. Going to a login page logs out first. A main page requested
        /// when the serial controller has no last-used device redirects to the previous page, or to
        /// the first page if there is none. The progress indicator is reset after the awaited
        /// navigation returns.
        /// </summary>
        private Task NavigateToAsync(TN page)
        {
            return Task.Run(async () =>
            {
                if (page.IsLogin || page.IsEmailLogin)
                {
                    EmailLoginController.ClearCookiesAndLogout(application);
                }
                if (application.Serial.Controller.LastUsed == null && page.IsMainPage)
                {
                    await
                        application.Navigation.NavigateToAsync(application.Navigation.Helper.GetPreviousPage(page) ??
                                                               application.Navigation.Helper.FirstPage);
                }
                else
                {
                    await application.Navigation.NavigateToAsync(page);
                }
                application.UI.ProgressState = ProgressState.None;
            });
        }

        /// <summary>
        /// Stores the label first and then repaints all colours on the UI thread.
        /// </summary>
        private void SetSelected(TL selected)
        {
            selectedLabel = selected ?? throw new ArgumentNullException(nameof(selected));
            application.UI.Invoke(() => 
            {
                SetForegrounds();
                SetBackgrounds();
            });
        }

        /// <summary>
        /// Returns silently when the label is missing or the helper has no page for the feature;
        /// the page itself is only checked for presence.
        /// </summary>
        private void SetupFeatureLabel(TL label, TN? page, string feature)
        {
            if (label == null || !page.HasValue)
            {
                return;
            }
            var serialController = application.Serial.Controller;
                // CombineLatest emits once both streams have a value and again on each change. The
                // label is visible only when a tool is present and the feature list contains the
                // feature; a null feature list counts as false.
                serialController.ToolInfoObservable.CombineLatest(serialController.FeaturesObservable,
                (tool, features) => new {Tool = tool, Features = features})
                .Select(pair => pair.Tool != null && (pair.Features?.Contains(feature) ?? false)).ObserveOn(label)
                .Link((l, value) => l.Visible.Value = value);
        }
        private void SetupFeatureLabelLock(TL label, TN? page, string feature, IProperty<bool> lockVisible)
        {
            if (label == null || !page.HasValue)
            {
                return;
            }
            label.Click += Logger.SafeWrapAsync(async () =>
            {
                // When locked, the click opens the server's detail page for the feature in the
                // current UI culture, for example ".../feature_detail/EEPROM/de-DE", instead of
                // navigating.
                if (lockVisible.Value)
                {
                    application.UI.OpenUrl(string.Format("{0}/feature_detail/EEPROM/{1}", ServerSettings.Uri, CultureInfo.CurrentUICulture.Name));
                }
                else
                {
                    await NavigateToAsync(page.Value);
                }
            });
            // The pressed colours stay until MouseUp repaints every label from the current
            // selection.
            label.MouseDown += (sender, e) =>
            {
                label.SetForegroundColor(colorData.ActiveText);
                label.SetBackgroundColor(colorData.ActiveBackground);
            };
            label.MouseUp += (sender, e) =>
            {
                SetForegrounds();
                SetBackgrounds();
            };

            var serialController = application.Serial.Controller;
                serialController.ToolInfoObservable.CombineLatest(serialController.FeaturesObservable,
                (tool, features) => new {Tool = tool, Features = features})
                .Select(pair => pair.Tool != null && (pair.Features?.Contains(feature) ?? false)).ObserveOn(label)
                .Link((l, value) => { 
                    // The lock is the inverse of availability: with no tool, or no "EEPROM" in the
                    // features, the value is false, so lockVisible becomes true and clicks open
                    // the web page.
                    if(lockVisible != null) lockVisible.Value = !value;
                });
        }

        /// <summary>
        /// The page is read through the lambda on each click, not when the handler is attached.
        /// </summary>
        private void SetupLabel(TL label, Func<TN> page)
        {
            if (label == null)
            {
                return;
            }
            label.Click += Logger.SafeWrapAsync(() => NavigateToAsync(page()));
            label.MouseDown += (sender, e) =>
            {
                label.SetForegroundColor(colorData.ActiveText);
                label.SetBackgroundColor(colorData.ActiveBackground);
            };
            label.MouseUp += (sender, e) =>
            {
                SetForegrounds();
                SetBackgrounds();
            };
        }
    }
}
