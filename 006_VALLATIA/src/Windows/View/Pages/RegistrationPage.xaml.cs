using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALLATIA.Portable.Controller.Old;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Old;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Windows.View.Controls;
using VALLATIA.Windows.View.Controls.Wrappers;

namespace VALLATIA.Windows.View.Pages
{
    /// <summary>
    /// The registration of a new user: the data and the products on one page, which is also its
    /// own data and products part; the register button sends them. There is no wallet (a new user
    /// has none yet) and no edit, cancel, save or next command.
    /// </summary>
    public sealed partial class RegistrationPage : CrossPage, IProfilePage<BranolioController, NonBranolioController>, IMyDataPage,
        IMyProductsPage<BranolioController, NonBranolioController>
    {
        public RegistrationPage()
        {
            InitializeComponent();
            LoadingIndicator = loadingIndicator.Wrap();
            Email = email.Wrap();
            EmailEditableLabel = emailEditableLabel.Wrap();
            OldPassword = oldPassword.Wrap();
            OldPasswordLabel = oldPasswordLabel.Wrap();
            Password = password.Wrap();
            PasswordLabel = passwordLabel.Wrap();
            ConfirmPassword = confirmPassword.Wrap();
            ConfirmPasswordLabel = confirmPasswordLabel.Wrap();
            NationsComboBox = nationsComboBox.Wrap();
            WhoamiComboBox = whoamiComboBox.Wrap();
            NewsletterCheckBox = newsletterCheckBox.Wrap();
            PrivacyCheckBox = privacyCheckBox.Wrap();
            EditableLabelList = new Dictionary<string, IEditableLabel>
            {
                ["emailEditableLabel"] = EmailEditableLabel, ["firstName"] = firstName.Wrap(), ["lastName"] = lastName.Wrap(),
                ["company"] = company.Wrap(), ["phone"] = phone.Wrap(), ["fax"] = fax.Wrap(),
                ["oldPassword"] = OldPassword, ["password"] = Password, ["confirmPassword"] = ConfirmPassword
            };
            ComboBoxList = new Dictionary<string, IComboBox> { ["whoamiComboBox"] = WhoamiComboBox, ["nationsComboBox"] = NationsComboBox };
            // The interests are the check boxes whose key starts with "Interest_".
            CheckBoxList = new Dictionary<string, ICheckBox>
            {
                ["privacyCheckBox"] = PrivacyCheckBox, ["newsletterCheckBox"] = NewsletterCheckBox,
                [nameof(Interest_Cloning_devices)] = Interest_Cloning_devices.Wrap(),
                [nameof(Interest_Electronic_key_cutter)] = Interest_Electronic_key_cutter.Wrap(),
                [nameof(Interest_Expos_events)] = Interest_Expos_events.Wrap(),
                [nameof(Interest_Keys)] = Interest_Keys.Wrap(),
                [nameof(Interest_Mechanical_key_cutter)] = Interest_Mechanical_key_cutter.Wrap(),
                [nameof(Interest_Other)] = Interest_Other.Wrap(),
                [nameof(Interest_Transponder)] = Interest_Transponder.Wrap()
            };
            BranolioGrid = new ProductsGrid<BranolioTool, BranolioController>(hasBranolioTools.Wrap(), hasntBranolioTools.Wrap(),
                new ProductRowsWrapper<BranolioTool, BranolioController>(branolioTable), addBranolioButton.Wrap(), addBranolioLabel.Wrap(),
                branolioLabel1.Wrap(), branolioLabel2.Wrap(), tool => new BranolioController(tool));
            NonBranolioGrid = new ProductsGrid<NonBranolioTool, NonBranolioController>(hasNonBranolioTools.Wrap(), hasntNonBranolioTools.Wrap(),
                new ProductRowsWrapper<NonBranolioTool, NonBranolioController>(nonBranolioTable), addNonBranolioButton.Wrap(), addNonBranolioLabel.Wrap(),
                nonBranolioLabel1.Wrap(), nonBranolioLabel2.Wrap(), tool => new NonBranolioController(tool));
            register.Click += (sender, e) => Register?.Invoke(this, EventArgs.Empty);
            Controller = new RegistrationController<BranolioController, NonBranolioController>(Portable.App.Current, this);
        }

        public RegistrationController<BranolioController, NonBranolioController> Controller { get; }

        public bool HasPendingChanges => Controller.HasPendingChanges;

        public IMyDataPage MyData => this;

        public IMyProductsPage<BranolioController, NonBranolioController> MyProducts => this;

        public IPage MyWallet => null;

        public IControl LoadingIndicator { get; }

        public event EventHandler Register;

        public event EventHandler Edit { add { } remove { } }

        public event EventHandler Cancel { add { } remove { } }

        public event EventHandler Save { add { } remove { } }

        public event EventHandler Next { add { } remove { } }

        /// <summary>
        /// The user registers while the page is editable.
        /// </summary>
        public void SetEditable(bool editable) => register.IsEnabled = editable;

        /// <summary>
        /// All parts are on this one page: there is no other part to go to.
        /// </summary>
        public Task GotoPreviousAsync() => Task.FromResult(0);

        public Task GotoNextAsync() => Task.FromResult(0);

        public Task GotoTabAsync(int tabId) => Task.FromResult(0);

        #region IMyDataPage

        public IReadOnlyDictionary<string, ICheckBox> CheckBoxList { get; }

        public IReadOnlyDictionary<string, IComboBox> ComboBoxList { get; }

        public IReadOnlyDictionary<string, IEditableLabel> EditableLabelList { get; }

        public ILabel Email { get; }

        public IEditableLabel EmailEditableLabel { get; }

        public IEditableLabel OldPassword { get; }

        public ILabel OldPasswordLabel { get; }

        public IEditableLabel Password { get; }

        public ILabel PasswordLabel { get; }

        public IEditableLabel ConfirmPassword { get; }

        public ILabel ConfirmPasswordLabel { get; }

        public IComboBox NationsComboBox { get; }

        public IComboBox WhoamiComboBox { get; }

        public ICheckBox NewsletterCheckBox { get; }

        public ICheckBox PrivacyCheckBox { get; }

        public string PrivacyText
        {
            set => privacy.Text = value;
        }

        /// <summary>
        /// WPF lays the page out again by itself.
        /// </summary>
        public void Invalidate()
        {
        }

        #endregion

        #region IMyProductsPage

        public IProductsGrid<BranolioTool, BranolioController> BranolioGrid { get; }

        public IProductsGrid<NonBranolioTool, NonBranolioController> NonBranolioGrid { get; }

        #endregion
    }
}
