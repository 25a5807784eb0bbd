using System;

namespace VALLATIA.Droid.Controls.My
{
    public class MyWebViewActionButton
    {
        public Boolean Show {get; private set;}
        public String Url {get; private set;}
        public String JsCallback {get; private set;}
        private Action UpdateActionMenu;

        public MyWebViewActionButton(Action UpdateMethod)
        {
            this.UpdateActionMenu = UpdateMethod;
        }

        public void UpdateButton(Boolean show, String url = null, String jsCallback = null, Boolean additionalGuard = false)
        {
            var changed = (Show != show || Url != url || JsCallback != jsCallback) || additionalGuard;
            Show = show;
            Url = url;
            JsCallback = jsCallback;

            if (changed) { UpdateActionMenu(); }
        }

        public void UpdateButtonJavaLang(Java.Lang.String show, Java.Lang.String url, Java.Lang.String jsCallback)
        {
            UpdateButton(Boolean.Parse(show == null ? "false" : show.ToString()), url == null ? null : url.ToString(), jsCallback == null ? null : jsCallback.ToString());
        }
    }

    public class MyWebViewActionBadgeButton : MyWebViewActionButton
    {
        public String Badge { get; private set; }

        public MyWebViewActionBadgeButton(Action UpdateMethod) : base(UpdateMethod) { }

        public void UpdateButton(Boolean show, String url = null, String jsCallback = null, String badge = null)
        {
            var additionalGuard = Badge != badge;
            Badge = badge;
            UpdateButton(show, url, jsCallback, additionalGuard);
        }

        public void UpdateButtonJavaLang(Java.Lang.String show, Java.Lang.String url, Java.Lang.String jsCallback, Java.Lang.String badge)
        {
            UpdateButton(Boolean.Parse(show == null ? "false" : show.ToString()), url == null ? null : url.ToString(), jsCallback == null ? null : jsCallback.ToString(), badge == null ? null : badge.ToString());
        }
    }
}
