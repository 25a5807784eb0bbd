using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Controls;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Droid.Controls
{
    [Register("VALLATIA.Droid.Controls.MenuFragment")]
    public sealed class MenuFragment : Fragment
    {
        private MenuController<CloningPage, ILabel> controller;
        private MyTextView<AltTextView> logoutLabel;
        private MyTextView<AltTextView> myprofileLabel;

        public void HasChainFile()
        {
            foreach (var label in new[] { myprofileLabel, logoutLabel }) {
                label.Visible.Value = false;
                label.Enabled.Value = false;
            }
        }

        public void Navigated(CloningPage page)
        {
            controller.Navigated(page);
        }

        #region Overrides of Fragment

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (inflater == null)
                throw new ArgumentNullException(nameof(inflater));
            var view = inflater.Inflate(Resource.Layout.menu, container, false);
            if (view == null)
                return null;
            var mainLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.MainLabel);
            myprofileLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.MyProfileLabel);
            var deviceChoiceLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.DeviceChoiceLabel);
            var diagnosticsLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.DiagnosticsLabel);
            var writeLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.WriteLabel);
            var obdLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.ObdLabel);
            var precodingChoiceLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.BlankPrecoding);
            var precodingMiniLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.BlankPrecoding);
            var precodingVinLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.BlankPrecoding);
            var precodingTreeLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.BlankPrecodingTree);
            var precodingMavikLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.BlankPrecodingMavik);
            var marketLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.MyMarketLabel);
            logoutLabel = MyTextView<AltTextView>.FromId(view, Resource.Id.LogoutLabel);

            var colors = new ColorData {
                Text = ColorFromResource(Resource.Color.MenuText),
                Background = ColorFromResource(Resource.Color.MenuBackground),
                ActiveText = ColorFromResource(Resource.Color.MenuActiveText),
                ActiveBackground = ColorFromResource(Resource.Color.MenuActiveBackground),
                SelectedText = ColorFromResource(Resource.Color.MenuSelectedText),
                SelectedBackground = ColorFromResource(Resource.Color.MenuSelectedBackground)
            };

            controller = MenuController.Create<CloningPage, ILabel>(App.Current,
                page => {
                    if (page is CloningPage.DeviceChoice)
                        return deviceChoiceLabel;
                    if (page is CloningPage.Diagnostics)
                        return diagnosticsLabel;
                    if (page is CloningPage.EmailLogin)
                        return logoutLabel;
                    if (page is CloningPage.Login || page is CloningPage.Registration || page is CloningPage.Settings || page is CloningPage.ActionChoice || page is CloningPage.Eeprom || page is CloningPage.SupportChat)
                        return null;
                    if (page is CloningPage.Main)
                        return mainLabel;
                    if (page is CloningPage.MissingData || page is CloningPage.MyProfile)
                        return myprofileLabel;
                    if (page is CloningPage.OBD)
                        return obdLabel;
                    if (page is CloningPage.PrecodingMini)
                        return precodingMiniLabel;
                    if (page is CloningPage.PrecodingVin)
                        return precodingVinLabel;
                    if (page is CloningPage.PrecodingChoice)
                        return precodingChoiceLabel;
                    if (page is CloningPage.PrecodingTree)
                        return precodingTreeLabel;
                    if (page is CloningPage.PrecodingMavik)
                        return precodingMavikLabel;
                    if (page is CloningPage.Write)
                        return writeLabel;
                    if (page is CloningPage.Market)
                        return marketLabel;
                    throw new ArgumentOutOfRangeException(nameof(page));
                }
                , colors
                , writeLabel
                , precodingTreeLabel
                , obdLabel: obdLabel
            );
            // The helper's menu pages leave these pages out: their labels open them here.
            foreach (var (label, page) in new (MyTextView<AltTextView>, CloningPage)[] {
                (precodingChoiceLabel, new CloningPage.PrecodingChoice(false)), (precodingTreeLabel, new CloningPage.PrecodingTree()),
                (precodingMavikLabel, new CloningPage.PrecodingMavik()), (marketLabel, new CloningPage.Market()), (obdLabel, new CloningPage.OBD()) })
                label.Click += LogExtensions.SafeWrapAsync(() => App.Current.Navigation.NavigateToAsync(page));

            return view;
        }

        #endregion

        private Color ColorFromResource(int resourceId)
        {
            var argb = Build.VERSION.SdkInt >= BuildVersionCodes.M ? Context.GetColor(resourceId) : (int)Resources.GetColor(resourceId);
            return new Color {
                A = (byte)(argb >> 24),
                R = (byte)(argb >> 16),
                G = (byte)(argb >> 8),
                B = (byte)argb
            };
        }
    }
}
