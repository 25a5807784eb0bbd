/*
 * An Android screen for viewing and editing a user's account data, exposed to shared code through
 * IMyDataPage. SetupViews finds each widget by resource id and wraps it in a platform-neutral
 * adapter. The dictionary properties then group those adapters by kind under string keys.
 * OnAutoCreate caches the password rows and the WebView, adjusts label texts and wires the wallet
 * image to an optional tab-switch callback. Shared code then pushes privacy markdown through
 * PrivacyText and calls Invalidate after changing row visibility, so the password rows get their
 * padding recomputed.
 */
using System;
using Android.Util;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using VALLATIA.Droid.Controls;
using VALLATIA.Droid.Controls.My;
using System.Collections.Generic;
using VALLATIA.DroidLibrary.Fragments;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.Portable;
using VALLATIA.Portable.Extensions;
using static VALLATIA.Droid.App;
using static VALLATIA.Portable.ServerSettings;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Old;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Droid.Pages
{
    public sealed class MyDataFragment : AutoFragment, IMyDataPage
    {
        #region declaration

        /// <summary>
        /// Raw Android views, kept next to their wrappers so that later steps such as the checkbox
        /// text prefix can work on the native widget directly.
        /// </summary>
        TextView privacyLabel;
        CheckBox privacyCheckBox;
        CheckBox newsletterCheckBox;
        TextView emailLabel;
        TextView email;
        EditableLabel emailEditableLabel;
        TextView whoamiLabel;
        EditableComboBox whoamiComboBox;
        TextView nationsLabel;
        TextView interestedInLabel;
        EditableComboBox nationsComboBox;
        View goto_wallet_image_my_data;
        CheckBox interest_Cloning_devices;
        CheckBox interest_Electronic_key_cutter;
        CheckBox interest_Expos_events;
        CheckBox interest_Keys;
        CheckBox interest_Mechanical_key_cutter;
        CheckBox interest_Other;
        CheckBox interest_Transponder;
        EditableLabel firstName;
        TextView firstNameLabel;
        EditableLabel lastName;
        TextView lastNameLabel;
        EditableLabel company;
        TextView companyLabel;
        EditableLabel phone;
        TextView phoneLabel;
        EditableLabel fax;
        TextView faxLabel;
        EditableLabel oldPassword;
        TextView oldPasswordLabel;
        EditableLabel password;
        TextView passwordLabel;
        EditableLabel confirmPassword;
        TextView confirmPasswordLabel;
        #endregion

        /// <summary>
        /// Looked up in OnAutoCreate and read only by Invalidate, which sets their padding from
        /// whether each row's label is visible.
        /// </summary>
        TableRow confirmRow;
        TableRow oldRow;
        TableRow passwordRow;

        /// <summary>
        /// Assigned only in OnAutoCreate, so the PrivacyText setter depends on that having run
        /// first.
        /// </summary>
        WebView privacy;
        /// <summary>
        /// The root view passed to OnAutoCreate; Invalidate checks it for null and skips the redraw
        /// until the fragment has been created.
        /// </summary>
        View storedView;

        /// <summary>
        /// Found with the same resource id as goto_wallet_image_my_data, so it is the same widget
        /// that SetupViews wraps as Goto_wallet_image_my_data.
        /// </summary>
        ImageView gotoWallet;

        protected override int LayoutId => Resource.Layout.my_data_fragment;
        #region Declaration Interface

        #region 1. Labels
        /// <summary>
        /// Each property is set only inside SetupViews and holds null until that method runs.
        /// </summary>
        public ILabel PrivacyLabel { get; private set; }
        public ICheckBox PrivacyCheckBox { get; private set; }
        public ICheckBox NewsletterCheckBox { get; private set; }
        public ILabel EmailLabel { get; private set; }
        public ILabel Email { get; private set; }
        public IEditableLabel EmailEditableLabel { get; private set; }
        public ILabel WhoamiLabel { get; private set; }
        public IComboBox WhoamiComboBox { get; private set; }
        public ILabel NationsLabel { get; private set; }
        public ILabel InterestedInLabel { get; private set; }
        public IComboBox NationsComboBox { get; private set; }
        public IControl Goto_wallet_image_my_data { get; private set; }
        public ICheckBox Interest_Cloning_devices { get; private set; }
        public ICheckBox Interest_Electronic_key_cutter { get; private set; }
        public ICheckBox Interest_Expos_events { get; private set; }
        public ICheckBox Interest_Keys { get; private set; }
        public ICheckBox Interest_Mechanical_key_cutter { get; private set; }
        public ICheckBox Interest_Other { get; private set; }
        public ICheckBox Interest_Transponder { get; private set; }
        public IEditableLabel FirstName { get; private set; }
        public ILabel FirstNameLabel { get; private set; }
        public IEditableLabel LastName { get; private set; }
        public ILabel LastNameLabel { get; private set; }
        public IEditableLabel Company { get; private set; }
        public ILabel CompanyLabel { get; private set; }
        public IEditableLabel Phone { get; private set; }
        public ILabel PhoneLabel { get; private set; }
        public IEditableLabel Fax { get; private set; }
        public ILabel FaxLabel { get; private set; }
        public IEditableLabel OldPassword { get; private set; }
        public ILabel OldPasswordLabel { get; private set; }
        public IEditableLabel Password { get; private set; }
        public ILabel PasswordLabel { get; private set; }
        public IEditableLabel ConfirmPassword { get; private set; }
        public ILabel ConfirmPasswordLabel { get; private set; }
        #endregion

        #region setup
        /// <summary>
        /// Every control is found by its resource id and then wrapped at once. If an id is absent
        /// from the inflated layout, FindViewById yields null and the wrapper is built around null.
        /// </summary>
        protected override void SetupViews(View view)
        {

            privacyLabel = view.FindViewById<TextView>(Resource.Id.privacyLabel);
            PrivacyLabel = new MyTextView(privacyLabel);
            privacyCheckBox = view.FindViewById<CheckBox>(Resource.Id.privacyCheckBox);
            PrivacyCheckBox = new MyCheckBox(privacyCheckBox);
            newsletterCheckBox = view.FindViewById<CheckBox>(Resource.Id.newsletterCheckBox);
            NewsletterCheckBox = new MyCheckBox(newsletterCheckBox);
            emailLabel = view.FindViewById<TextView>(Resource.Id.emailLabel);
            EmailLabel = new MyTextView(emailLabel);
            email = view.FindViewById<TextView>(Resource.Id.email);
            Email = new MyTextView(email);
            emailEditableLabel = view.FindViewById<EditableLabel>(Resource.Id.emailEditableLabel);
            EmailEditableLabel = new MyEditableLabel(emailEditableLabel);
            whoamiLabel = view.FindViewById<TextView>(Resource.Id.whoamiLabel);
            WhoamiLabel = new MyTextView(whoamiLabel);
            whoamiComboBox = view.FindViewById<EditableComboBox>(Resource.Id.whoamiComboBox);
            WhoamiComboBox = new MyEditableComboBox(whoamiComboBox);
            nationsLabel = view.FindViewById<TextView>(Resource.Id.nationsLabel);
            NationsLabel = new MyTextView(nationsLabel);
            interestedInLabel = view.FindViewById<TextView>(Resource.Id.interestedInLabel);
            InterestedInLabel = new MyTextView(interestedInLabel);
            nationsComboBox = view.FindViewById<EditableComboBox>(Resource.Id.nationsComboBox);
            NationsComboBox = new MyEditableComboBox(nationsComboBox);
            // Looked up without a type argument and wrapped as a plain MyView, so shared code only
            // sees the generic IControl surface for the wallet image.
            goto_wallet_image_my_data = view.FindViewById(Resource.Id.goto_wallet_image_my_data);
            Goto_wallet_image_my_data = new MyView(goto_wallet_image_my_data);
            interest_Cloning_devices = view.FindViewById<CheckBox>(Resource.Id.interest_Cloning_devices);
            Interest_Cloning_devices = new MyCheckBox(interest_Cloning_devices);
            interest_Electronic_key_cutter = view.FindViewById<CheckBox>(Resource.Id.interest_Electronic_key_cutter);
            Interest_Electronic_key_cutter = new MyCheckBox(interest_Electronic_key_cutter);
            interest_Expos_events = view.FindViewById<CheckBox>(Resource.Id.interest_Expos_events);
            Interest_Expos_events = new MyCheckBox(interest_Expos_events);
            interest_Keys = view.FindViewById<CheckBox>(Resource.Id.interest_Keys);
            Interest_Keys = new MyCheckBox(interest_Keys);
            interest_Mechanical_key_cutter = view.FindViewById<CheckBox>(Resource.Id.interest_Mechanical_key_cutter);
            Interest_Mechanical_key_cutter = new MyCheckBox(interest_Mechanical_key_cutter);
            interest_Other = view.FindViewById<CheckBox>(Resource.Id.interest_Other);
            Interest_Other = new MyCheckBox(interest_Other);
            interest_Transponder = view.FindViewById<CheckBox>(Resource.Id.interest_Transponder);
            Interest_Transponder = new MyCheckBox(interest_Transponder);
            firstName = view.FindViewById<EditableLabel>(Resource.Id.firstName);
            FirstName = new MyEditableLabel(firstName);
            firstNameLabel = view.FindViewById<TextView>(Resource.Id.firstNameLabel);
            FirstNameLabel = new MyTextView(firstNameLabel);
            lastName = view.FindViewById<EditableLabel>(Resource.Id.lastName);
            LastName = new MyEditableLabel(lastName);
            lastNameLabel = view.FindViewById<TextView>(Resource.Id.lastNameLabel);
            LastNameLabel = new MyTextView(lastNameLabel);
            company = view.FindViewById<EditableLabel>(Resource.Id.company);
            Company = new MyEditableLabel(company);
            companyLabel = view.FindViewById<TextView>(Resource.Id.companyLabel);
            CompanyLabel = new MyTextView(companyLabel);
            phone = view.FindViewById<EditableLabel>(Resource.Id.phone);
            Phone = new MyEditableLabel(phone);
            phoneLabel = view.FindViewById<TextView>(Resource.Id.phoneLabel);
            PhoneLabel = new MyTextView(phoneLabel);
            fax = view.FindViewById<EditableLabel>(Resource.Id.fax);
            Fax = new MyEditableLabel(fax);
            faxLabel = view.FindViewById<TextView>(Resource.Id.faxLabel);
            FaxLabel = new MyTextView(faxLabel);
            oldPassword = view.FindViewById<EditableLabel>(Resource.Id.oldPassword);
            OldPassword = new MyEditableLabel(oldPassword);
            oldPasswordLabel = view.FindViewById<TextView>(Resource.Id.oldPasswordLabel);
            OldPasswordLabel = new MyTextView(oldPasswordLabel);
            password = view.FindViewById<EditableLabel>(Resource.Id.password);
            Password = new MyEditableLabel(password);
            passwordLabel = view.FindViewById<TextView>(Resource.Id.passwordLabel);
            PasswordLabel = new MyTextView(passwordLabel);
            confirmPassword = view.FindViewById<EditableLabel>(Resource.Id.confirmPassword);
            ConfirmPassword = new MyEditableLabel(confirmPassword);
            confirmPasswordLabel = view.FindViewById<TextView>(Resource.Id.confirmPasswordLabel);
            ConfirmPasswordLabel = new MyTextView(confirmPasswordLabel);

        }
        #endregion

        #region Dictionaries
        /// <summary>
        /// A new dictionary is built on every read, so callers get a snapshot of the current
        /// wrappers rather than a live collection. Dictionary.Add throws on a repeated key, so the
        /// keys must stay unique. Email is included even though it shows a value, so the tag loop
        /// in OnAutoCreate also applies to it.
        /// </summary>
        public IReadOnlyDictionary<string, ILabel> LabelList
        {
            get
            {
                var dict = new Dictionary<string, ILabel>();
                dict.Add("privacyLabel", PrivacyLabel);
                dict.Add("emailLabel", EmailLabel);
                dict.Add("email", Email);
                dict.Add("whoamiLabel", WhoamiLabel);
                dict.Add("nationsLabel", NationsLabel);
                dict.Add("interestedInLabel", InterestedInLabel);
                dict.Add("firstNameLabel", FirstNameLabel);
                dict.Add("lastNameLabel", LastNameLabel);
                dict.Add("companyLabel", CompanyLabel);
                dict.Add("phoneLabel", PhoneLabel);
                dict.Add("faxLabel", FaxLabel);
                dict.Add("oldPasswordLabel", OldPasswordLabel);
                dict.Add("passwordLabel", PasswordLabel);
                dict.Add("confirmPasswordLabel", ConfirmPasswordLabel);
                return dict;
            }
        }


        /// <summary>
        /// Unlike the raw field names, the interest keys begin with a capital "Interest_", so code
        /// that looks them up must use this spelling.
        /// </summary>
        public IReadOnlyDictionary<string, ICheckBox> CheckBoxList
        {
            get
            {
                var dict = new Dictionary<string, ICheckBox>();
                dict.Add("privacyCheckBox", PrivacyCheckBox);
                dict.Add("newsletterCheckBox", NewsletterCheckBox);
                dict.Add("Interest_Cloning_devices", Interest_Cloning_devices);
                dict.Add("Interest_Electronic_key_cutter", Interest_Electronic_key_cutter);
                dict.Add("Interest_Expos_events", Interest_Expos_events);
                dict.Add("Interest_Keys", Interest_Keys);
                dict.Add("Interest_Mechanical_key_cutter", Interest_Mechanical_key_cutter);
                dict.Add("Interest_Other", Interest_Other);
                dict.Add("Interest_Transponder", Interest_Transponder);
                return dict;
            }
        }


        /// <summary>
        /// The password fields sit here beside the profile fields; every entry is an IEditableLabel
        /// wrapper.
        /// </summary>
        public IReadOnlyDictionary<string, IEditableLabel> EditableLabelList
        {
            get
            {
                var dict = new Dictionary<string, IEditableLabel>();
                dict.Add("emailEditableLabel", EmailEditableLabel);
                dict.Add("firstName", FirstName);
                dict.Add("lastName", LastName);
                dict.Add("company", Company);
                dict.Add("phone", Phone);
                dict.Add("fax", Fax);
                dict.Add("oldPassword", OldPassword);
                dict.Add("password", Password);
                dict.Add("confirmPassword", ConfirmPassword);
                return dict;
            }
        }

        /// <summary>
        /// Holds only the two combo boxes, keyed by their resource id names.
        /// </summary>
        public IReadOnlyDictionary<string, IComboBox> ComboBoxList
        {
            get
            {
                var dict = new Dictionary<string, IComboBox>();
                dict.Add("whoamiComboBox", WhoamiComboBox);
                dict.Add("nationsComboBox", NationsComboBox);
                return dict;
            }
        }
        /// <summary>
        /// Holds a single entry, the wallet image, exposed as a generic control.
        /// </summary>
        public IReadOnlyDictionary<string, IControl> ControlList
        {
            get
            {
                var dict = new Dictionary<string, IControl>();
                dict.Add("goto_wallet_image_my_data", Goto_wallet_image_my_data);
                return dict;
            }
        }
        #endregion

        #endregion


        #region Declaration Interface

        /// <summary>
        /// Optional callback that receives a tab index; when it is null the wallet image click does
        /// nothing.
        /// </summary>
        Func<int, System.Threading.Tasks.Task> goToTabAction;

        public MyDataFragment(Func<int, System.Threading.Tasks.Task> goToTabAction = null)
        {
            this.goToTabAction = goToTabAction;
        }

        #region 4. Actions
        /// <summary>
        /// Write-only: each assignment converts the markdown value to HTML and reloads the WebView.
        /// </summary>
        public string PrivacyText
        {
            set
            {
                // Stays null when no font asset is configured or when the conversion below fails,
                // and Markdown.ToHtml is then called without a font.
                string mCustomFontString = null;
                if (mCustomFontTrueType != null)
                {
                    // The whole font asset is read into memory so it can be base64-encoded and
                    // passed into the generated HTML.
                    var data = Current.UI.Activity.Assets.Open(mCustomFontTrueType).ReadAllBytes();
                    try
                    {
                        // Any exception from the conversion is swallowed, leaving the font string
                        // null, so the text still renders without the custom font.
                        mCustomFontString = Convert.ToBase64String(data);
                    }
                    catch (Exception)
                    {
                    }
                }

                var html = Markdown.ToHtml(value, null, mCustomFontString);
                // The charset is declared inside the MIME type and the encoding argument is null.
                privacy.LoadData(html, "text/html; charset=UTF-8", null);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// The page title comes from the localized resources.
        /// </summary>
        public override string Title => Loc.My_data;

        /// <summary>
        /// Should be called after a change in rows visibility occurred
        /// </summary>
        public void Invalidate()
        {
            // Null until OnAutoCreate has stored the root view, so calling Invalidate earlier only
            // skips the redraw.
            if (storedView != null)
                storedView.Invalidate();

            // SetRowPaddingByLabel returns early for a null row, so this also does nothing before
            // OnAutoCreate has cached the rows.
            SetRowPaddingByLabel(oldRow, OldPasswordLabel);
            SetRowPaddingByLabel(passwordRow, PasswordLabel);
            SetRowPaddingByLabel(confirmRow, ConfirmPasswordLabel);
        }

        protected override void OnAutoCreate(View view)
        {
            storedView = view;
            oldRow = view.FindViewById<TableRow>(Resource.Id.oldRow);
            passwordRow = view.FindViewById<TableRow>(Resource.Id.passwordRow);
            confirmRow = view.FindViewById<TableRow>(Resource.Id.confirmRow);

            // Appends a label's Tag to its text when the tag is non-blank and shorter than three
            // characters. For example, tag "*" turns "Phone" into "Phone*", while a
            // three-character tag is ignored. The append is not undone, so each run of this loop
            // adds the tag again.
            foreach (var label in LabelList.Values) {
                var tag = label.Tag;
                if (!string.IsNullOrWhiteSpace(tag) && tag.Length < 3) {
                    label.Text.Value += tag;
                }
            }

            // Adds a visible "* " prefix to the privacy checkbox text. It is applied to the
            // current text, so running it twice would give "* * ".
            privacyCheckBox.Text = "* " + privacyCheckBox.Text;

            privacy = view.FindViewById<WebView>(Resource.Id.privacy);

            gotoWallet = view.FindViewById<ImageView>(Resource.Id.goto_wallet_image_my_data);

            // Passes tab index 2 to the callback; the lambda is async, so the click returns before
            // the tab switch completes.
            gotoWallet.Click += async (sender, args) =>
            {
                if (goToTabAction != null)
                    await goToTabAction(2);
            };
        }

        /// <summary>
        /// Gives a row 5 dp of top and right padding while its label is visible and zero padding
        /// otherwise, so hidden rows add no spacing.
        /// </summary>
        static void SetRowPaddingByLabel(View row, IVisible label)
        {
            // Covers both a row that was never found and a row whose Resources is null; in either
            // case the padding is left unchanged.
            if (row?.Resources == null)
            {
                return;
            }
            // Converts 5 dp to pixels for the current screen density. At density 2.0 this is 10
            // px; at density 1.5 it is 7.5, which the int cast truncates to 7.
            var margin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, row.Resources.DisplayMetrics);
            // Visibility is read from the label's reactive Visible value, not from the row itself.
            if (label.Visible.Value)
            {
                row.SetPadding(0, margin, margin, 0);
            }
            else
            {
                row.SetPadding(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// The two link views are shown only when the argument is true and the app-wide wallet
        /// visibility is also true; any other combination hides them.
        /// </summary>
        public void ShowHideWalletLink(bool show)
        {
            // Any failure, such as View being null before the fragment is created or a missing id,
            // is swallowed and leaves the views as they were.
            try
            {
                var walletLinkDouble = this.View.FindViewById(Resource.Id.Group9);
                var walletLink = this.View.FindViewById(Resource.Id.goto_wallet_my_data);
                // Gone rather than Invisible, so a hidden link takes no layout space.
                var visibility = (Current.UI.IsWalletVisible().Value && show) ?
                    ViewStates.Visible : ViewStates.Gone;

                // The chained assignment gives both link views the same visibility in one
                // statement.
                walletLinkDouble.Visibility = walletLink.Visibility = visibility;
            }
            catch
            {
            }
        }
    }
}
