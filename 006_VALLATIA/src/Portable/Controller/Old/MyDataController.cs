using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Old;

namespace VALLATIA.Portable.Controller.Old
{
    /// <summary>
    /// The data tab of a profile page: fills the fields from a user, reads them back into one and
    /// switches them between viewing and editing. A registration enters the e-mail and a new
    /// password; a signed-in user sees the e-mail and may change the password while editing.
    /// </summary>
    public sealed class MyDataController : ProfileTabController<IMyDataPage, CloningPage>
    {
        private const string InterestPrefix = "Interest_";

        private readonly ICloningApplication application;

        /// <summary>
        /// The user last loaded, for the fields the page does not show.
        /// </summary>
        private IUser loaded;

        public MyDataController(ICloningApplication application, IMyDataPage page, ProfilePageKind profilePageKind) : base(application, page, profilePageKind)
        {
            this.application = application;
        }

        private bool IsRegistration => ProfilePageKind == ProfilePageKind.Registration;

        /// <summary>
        /// A new user read from the fields on every access; it holds no tools.
        /// </summary>
        public User User => new User
        {
            FirstName = Text("firstName"),
            LastName = Text("lastName"),
            Email = IsRegistration ? Page.EmailEditableLabel.Text.Value : Page.Email.Text.Value,
            Company = Text("company"),
            Phone = Text("phone"),
            Fax = Text("fax"),
            OldPassword = Page.OldPassword.Text.Value,
            Password = Page.Password.Text.Value,
            ConfirmPassword = Page.ConfirmPassword.Text.Value,
            State = Page.NationsComboBox.SelectedKey.Value,
            WhoAmI = Page.WhoamiComboBox.SelectedKey.Value,
            Privacy = Page.PrivacyCheckBox.IsChecked.Value,
            Newsletter = Page.NewsletterCheckBox.IsChecked.Value,
            InterestCategories = new HashSet<string>(Interests.Where(p => p.Value.IsChecked.Value).Select(p => p.Key)),
            HasPassword = loaded?.HasPassword,
            RegisteredFrom = loaded?.RegisteredFrom,
            RegisteredAt = loaded?.RegisteredAt
        };

        private IEnumerable<KeyValuePair<string, ICheckBox>> Interests => Page.CheckBoxList.Where(p => p.Key.StartsWith(InterestPrefix, StringComparison.Ordinal));

        public void LoadDataFromUserObject(IUser user)
        {
            loaded = user ?? throw new ArgumentNullException(nameof(user));

            SetText("firstName", user.FirstName);
            SetText("lastName", user.LastName);
            SetText("company", user.Company);
            SetText("phone", user.Phone);
            SetText("fax", user.Fax);
            Page.Email.Text.Value = user.Email ?? string.Empty;
            Page.EmailEditableLabel.Text.Value = user.Email ?? string.Empty;
            Page.OldPassword.Text.Value = Page.Password.Text.Value = Page.ConfirmPassword.Text.Value = string.Empty;
            Page.NationsComboBox.SelectedKey.Value = user.State;
            Page.WhoamiComboBox.SelectedKey.Value = user.WhoAmI;
            Page.PrivacyCheckBox.IsChecked.Value = user.Privacy == true;
            Page.NewsletterCheckBox.IsChecked.Value = user.Newsletter == true;
            foreach (var interest in Interests)
                interest.Value.IsChecked.Value = user.InterestCategories?.Contains(interest.Key) == true;
        }

        public Task SetEditableAsync(bool editable)
        {
            foreach (var label in Page.EditableLabelList.Values)
                label.Editable.Value = editable;
            foreach (var comboBox in Page.ComboBoxList.Values)
                comboBox.Editable.Value = editable;
            foreach (var checkBox in Page.CheckBoxList.Values)
                checkBox.Enabled.Value = editable;

            // A registration enters the e-mail and the new password; a signed-in user keeps the
            // e-mail and may change the password only while editing.
            Page.EmailEditableLabel.Visible.Value = IsRegistration;
            Page.Email.Visible.Value = !IsRegistration;
            Page.OldPassword.Visible.Value = Page.OldPasswordLabel.Visible.Value = !IsRegistration && editable;
            Page.Password.Visible.Value = Page.PasswordLabel.Visible.Value = IsRegistration || editable;
            Page.ConfirmPassword.Visible.Value = Page.ConfirmPasswordLabel.Visible.Value = IsRegistration || editable;
            Page.Invalidate();
            return Task.FromResult(0);
        }

        protected override Task ProfilePageLoadedAsync()
        {
            Page.NationsComboBox.Items.Value = Items(Properties.States.ResourceManager, string.Empty);
            Page.WhoamiComboBox.Items.Value = Items(Loc.ResourceManager, "WhoAmI");
            Page.PrivacyText = Loc.Privacy_policy;
            return SetEditableAsync(false);
        }

        /// <summary>
        /// The (key, text) pairs of a resource whose key starts with the filter, in the order of
        /// the text.
        /// </summary>
        private List<(string, string)> Items(ResourceManager resourceManager, string keyFilter) =>
            application.GetResourceDictionary(resourceManager)
                .Where(p => p.Key?.StartsWith(keyFilter, StringComparison.Ordinal) == true)
                .OrderBy(p => p.Value)
                .Select(p => (p.Key, p.Value))
                .ToList();

        private void SetText(string key, string value) => Page.EditableLabelList[key].Text.Value = value ?? string.Empty;

        private string Text(string key) => Page.EditableLabelList[key].Text.Value;
    }
}
