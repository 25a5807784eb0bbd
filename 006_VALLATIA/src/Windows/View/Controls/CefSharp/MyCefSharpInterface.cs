/*
 * Lets script code drive the native application through methods that take only strings and
 * nullable flags. Each navigation method builds a CloningPage and hands it to
 * App.Current.Navigation.NavigateToAsync, discarding the returned value, so these calls do not
 * wait for navigation. The other methods forward title, menu and toolbar-button requests to
 * App.Current.UI. One private helper turns the optional options string into the auto-remote flag
 * given to the precoding pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable;
using VALLATIA.Portable.Application;
using static VALLATIA.Portable.Application.CloningPage;
using static VALLATIA.Portable.Controller.Duplication.States.WriteInfo;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Reactive;
using Newtonsoft.Json;

namespace VALLATIA.Windows.View.Controls.CefSharp
{
    public class MyCefSharpInterface
    {
        /// <summary>
        /// Splits on commas and trims each entry, so "fast, auto_remote" gives true while
        /// "auto_remote_x" or a null string gives false.
        /// </summary>
        private bool autoRemoteFromOptions(string options)
        {
            if (options == null) return false;
            return options.Split(',').Any(o => o.Trim() == "auto_remote");
        }

        public void NavigateToVALLATIACloning()
        {
            App.Current.Navigation.NavigateToAsync(new Main());
        }

        /// <summary>
        /// A null vin throws at vin.ToString() before any page is built.
        /// </summary>
        public void NavigateToVALLATIAPrecodingVIN(string vin, string options = null)
        {
            App.Current.Navigation.NavigateToAsync(
                new PrecodingMini(
                    new FromVIN(vin.ToString()), new OBD(null),
                    autoRemoteFromOptions(options)
                )
            );
        }

        public void NavigateToVALLATIAPrecodingChoice(string options = null)
        {
            App.Current.Navigation.NavigateToAsync(new PrecodingChoice(autoRemoteFromOptions(options)));
        }

        public void NavigateToVALLATIAPrecodingFromOriginal(string options = null)
        {
            App.Current.Navigation.NavigateToAsync(
                new PrecodingMini(
                    null, new PrecodingTree(),
                    autoRemoteFromOptions(options)
                )
            );
        }

        public void NavigateToVALLATIAPrecodingWrite(string message, string transponders, string options = null)
        {
            // A null transponders string becomes an empty list, "A, B" becomes ["A","B"], and an
            // empty string becomes one empty entry.
            var transpondersList = transponders == null ? new List<string>() : transponders.Split(',').Select(i => i.Trim()).ToList();
            Precoding writeInfo = Precoding.FromStrings(message.ToString(), transpondersList);
            // Gives null unless CurrentPage is an ObservableProperty<CloningPage>, in which case
            // the origin stays PrecodingTree.
            var currentPage = ((object)App.Current.Navigation.CurrentPage as ObservableProperty<CloningPage>)?.Value;
            CloningPage from = new PrecodingTree();
            // Only a PrecodingMavik origin is kept, as a new instance, and any other current page
            // maps to PrecodingTree.
            if (currentPage is PrecodingMavik) from = new PrecodingMavik();
            App.Current.Navigation.NavigateToAsync(new PrecodingMini(writeInfo, from, autoRemoteFromOptions(options)));
        }

        public void NavigateToVALLATIAPrecodingChooseVIN()
        {
            App.Current.Navigation.NavigateToAsync(new PrecodingVin(new PrecodingTree()));
        }

        public string GetVALLATIAData()
        {
            // Builds the server message from the app state with null for the other arguments,
            // including the tool info, and returns it as a JSON string.
            return JSONExtensions.ToJSONString(ServerUtils.CreateJSONMessage(App.Current.ToServerUtils(), null, null, (IToolInfo)null), true);
        }

        public void SetTitle(string title)
        {
            // Blank or whitespace-only titles are ignored, so the current title stays.
            if(!string.IsNullOrWhiteSpace(title))
                App.Current.UI.EditAppTitle(title);
        }

        public void ToggleMenu(bool? menuStatus)
        {
            // A null status is passed through as null, not turned into true or false.
            if (menuStatus == null)
                App.Current.UI.ToggleMenu(null);
            else
                App.Current.UI.ToggleMenu(menuStatus.Value);
        }

        public void ToggleButtonCart(bool? show, string url, string jsCallback, string badge)
        {
            // Only show == true reaches the UI; false or null does nothing, so this call never
            // hides the button.
            if (show.HasValue && show.Value)
            {
                App.Current.UI.ToggleButtonCart(show.Value, url, jsCallback, badge);
            }
        }

        public void ToggleButtonEdit(bool? show, string url, string jsCallback)
        {
        }

        public void ToggleButtonSave(bool? show, string url, string jsCallback)
        {
        }

        public void ToggleButtonCancel(bool? show, string url, string jsCallback)
        {
            // Same rule as the cart button: only true is forwarded.
            if (show.HasValue && show.Value)
            {
                App.Current.UI.ToggleButtonCancel(show.Value, url, jsCallback);
            }
        }

        public void ToggleButtonHelp(bool? show, string url, string jsCallback)
        {
            if (show.HasValue && show.Value)
            {
                App.Current.UI.ToggleButtonHelp(show.Value, url, jsCallback);
            }
        }

        public string TranslateConnectionErrorMessage()
        {
            return Loc.Cannot_communicate_with_the_server;
        }
    }
}
