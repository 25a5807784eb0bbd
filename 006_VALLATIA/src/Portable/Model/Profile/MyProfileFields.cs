/*
 * Builds the profile form's field definitions once and then serves the same cached sequence on
 * every later call. Get guards the cache with a lock and calls UncachedGetFields only while the
 * cache is empty. That method builds a fixed array of MyProfileField entries and fills the combo
 * and checkbox options through FilterResourceDictionary. FilterResourceDictionary reads the
 * application's resource dictionary, keeps the entries whose keys start with a given prefix and
 * orders them by value. Localized labels and option lists are read when the cache is filled, so
 * they stay as they were on that first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Model.UI.Profile;

namespace VALLATIA.Portable.Model.Profile
{
    /// <summary>
    /// Field definitions with lazily initialized member for the application
    /// </summary>
    public static class MyProfileFields
    {
        /// <summary>
        /// Null until the first successful Get call, and never reset by this class, so it holds
        /// whatever the first application context produced.
        /// </summary>
        private static IEnumerable<MyProfileField> Fields;
        /// <summary>
        /// Ensures that concurrent first calls build the array only once; without it, two threads
        /// could each build their own copy and one would overwrite the other.
        /// </summary>
        private static readonly object FieldsCacheLock = new object();

        /// <summary>
        /// Gets all pre-defined form fields for this application.
        /// Values may be localized, hence need the application.
        /// </summary>
        /// <param name="app">application context</param>
        /// <returns>form field definitions</returns>
        public static IEnumerable<MyProfileField> Get(ICloningApplication app)
        {
            // Checked on every call, even when the cache is already filled and app would not be
            // used.
            if (app == null)
                throw new ArgumentNullException(nameof(app));

            lock (FieldsCacheLock)
            {
                if (Fields == null)
                {
                    // The app passed on this first call decides every option list; an app passed
                    // later is ignored because the cache is already set.
                    Fields = UncachedGetFields(app);
                }
            }

            // Read after the lock is released; this is sound here because the field only changes
            // from null to one array and never changes back.
            return Fields;
        }

        private static IEnumerable<MyProfileField> UncachedGetFields(ICloningApplication app)
        {
            // Repeats the guard in Get so that this method also rejects null if it is ever called
            // directly.
            if (app == null)
                throw new ArgumentNullException(nameof(app));

            // Some values are listed more than once under different mode flags. Email is a Label
            // for View, PasswordChange and Edit, and an editable Text for Register and
            // ModelVersionUpdate. UserMetadata.StringField.Password is bound both by the
            // Register/ModelVersionUpdate password entry and by the PasswordChange new-password
            // entry. When editing one entry, check the mode sets of its twins.
            return new MyProfileField[]
            {
                MyProfileField.Text(Properties.Loc.Name, ProfileSection.Account, UserMetadata.StringField.FirstName),
                MyProfileField.Text(Properties.Loc.Surname, ProfileSection.Account, UserMetadata.StringField.LastName),
                MyProfileField.Label(Properties.Loc.E_mail, ProfileSection.Account, UserMetadata.StringField.Email, mode: ProfileMode.View | ProfileMode.PasswordChange | ProfileMode.Edit),
                MyProfileField.Text(Properties.Loc.E_mail, ProfileSection.Account, UserMetadata.StringField.Email, mode: ProfileMode.Register | ProfileMode.ModelVersionUpdate),
                MyProfileField.Password(Properties.Loc.Password, ProfileSection.Account, UserMetadata.StringField.Password, mode: ProfileMode.Register | ProfileMode.ModelVersionUpdate),
                MyProfileField.Password(Properties.Loc.Old_password, ProfileSection.Account, UserMetadata.StringField.OldPassword, mode: ProfileMode.PasswordChange, profileMode: ProfileMode.Nothing),           // change
                MyProfileField.Password(Properties.Loc.New_password, ProfileSection.Account, UserMetadata.StringField.Password, mode: ProfileMode.PasswordChange, profileMode: ProfileMode.Nothing),           // change
                MyProfileField.Password(Properties.Loc.Confirm_password, ProfileSection.Account, UserMetadata.StringField.ConfirmPassword, mode: ProfileMode.Register | ProfileMode.ModelVersionUpdate | ProfileMode.PasswordChange, profileMode: ProfileMode.Register | ProfileMode.ModelVersionUpdate),
                MyProfileField.Combo(Properties.Loc.Country, ProfileSection.Account, UserMetadata.StringField.State, FilterResourceDictionary(app, "", Properties.States.ResourceManager)),
                MyProfileField.Text(Properties.Loc.Company, ProfileSection.Account, UserMetadata.StringField.Company),
                MyProfileField.Text(Properties.Loc.Telephone, ProfileSection.Account, UserMetadata.StringField.Phone,
                    profileMode: ProfileMode.Nothing),
                MyProfileField.Text(Properties.Loc.Fax, ProfileSection.Account, UserMetadata.StringField.Fax,
                    profileMode: ProfileMode.Nothing),
                MyProfileField.Combo(Properties.Loc.Who_am_I, ProfileSection.Account,
                    UserMetadata.StringField.WhoAmI, FilterResourceDictionary(app, "WhoAmI")),

                MyProfileField.Checkboxes(Properties.Loc.Interested_in, ProfileSection.Account,
                    UserMetadata.HashSetOfStringField.InterestCategories,
                    FilterResourceDictionary(app, "Interest_"), profileMode: ProfileMode.Nothing),

                MyProfileField.Markdown(Properties.Loc.Privacy, ProfileSection.Account, Properties.Loc.Privacy_policy),

                MyProfileField.Boolean(Properties.Loc.I_accept_privacy, ProfileSection.Account, UserMetadata.NullableBooleanField.Privacy),

                MyProfileField.Boolean(Properties.Loc.I_want_newsletter, ProfileSection.Account, UserMetadata.NullableBooleanField.Newsletter,
                    profileMode: ProfileMode.Nothing, asteriskPosition: AsteriskPosition.Right),

                MyProfileField.Boolean(Properties.Loc.Branolio_key_cutting_machines_owner, ProfileSection.Tools, UserMetadata.NullableBooleanField.HasBranolioTools,
                    profileMode: ProfileMode.Nothing,
                    asteriskPosition: AsteriskPosition.Right,
                    kindFilterable: false),

                // model, serial no...
                MyProfileField.Header(Properties.Loc.Model, ProfileSection.Tools, Properties.Loc.Serial_N_, profileMode: ProfileMode.Nothing),

                MyProfileField.BranolioDuplicators(Properties.Loc.Branolio_key_cutting_machines_owner, ProfileSection.Tools, UserMetadata.ListOfBranolioToolField.BranolioTools),

                MyProfileField.AddTool(Properties.Loc.Add_another_tool, ProfileSection.Tools, UserMetadata.NullableBooleanField.HasBranolioTools, UserMetadata.ListOfBranolioToolField.BranolioTools,
                    mode: ProfileMode.PasswordChange | ProfileMode.Register | ProfileMode.ModelVersionUpdate | ProfileMode.Edit,
                    profileMode: ProfileMode.Nothing),

                MyProfileField.Boolean(Properties.Loc.Other_brands_key_cutting_machines_owner, ProfileSection.Tools, UserMetadata.NullableBooleanField.HasOtherManufacturersTools,
                    profileMode: ProfileMode.Nothing,
                    asteriskPosition: AsteriskPosition.Right,
                    kindFilterable: false),

                MyProfileField.Header(Properties.Loc.Kind, ProfileSection.Tools, Properties.Loc.Key_type, profileMode: ProfileMode.Nothing),
                MyProfileField.NonBranolioDuplicators(Properties.Loc.Other_brands_key_cutting_machines_owner, ProfileSection.Tools, UserMetadata.ListOfNonBranolioToolField.OtherManufacturersTools),

                MyProfileField.AddTool(Properties.Loc.Add_another_tool, ProfileSection.Tools, UserMetadata.NullableBooleanField.HasOtherManufacturersTools, UserMetadata.ListOfNonBranolioToolField.OtherManufacturersTools,
                    mode: ProfileMode.PasswordChange | ProfileMode.Register | ProfileMode.ModelVersionUpdate | ProfileMode.Edit,
                    profileMode: ProfileMode.Nothing),

                MyProfileField.MandatoryFields,

                MyProfileField.Logo,
            };
        }

        /// <summary>
        /// Prefix matching uses ordinal comparison, and keys that are null are dropped because `?.`
        /// gives null, which is not equal to true. An empty prefix matches every non-null key,
        /// which is how the Country combo gets all of its entries. For example, the prefix
        /// "Interest_" keeps a key "Interest_X" and drops "WhoAmI_Y". Entries are sorted by their
        /// displayed value with the default string comparer. ToList copies the result so the
        /// resource dictionary is read only once, during the build.
        /// </summary>
        private static IReadOnlyList<(string Key, string Value)> FilterResourceDictionary(ICloningApplication app, string keyFilter, ResourceManager resourceManager = null)
        {
            // Thrown before the resource lookup, because the dictionary comes from app.
            if (app == null)
                throw new ArgumentNullException(nameof(app));

            // When resourceManager is null, the lookup falls back to Loc's manager. In the shown
            // code, only the Country combo passes a different one, States.
            return app.GetResourceDictionary(resourceManager ?? VALLATIA.Portable.Properties.Loc.ResourceManager)
                .Where(p => p.Key?.StartsWith(keyFilter, StringComparison.Ordinal) == true)
                .OrderBy(p => p.Value)
                .Select(p => (p.Key, p.Value))
                .ToList();
        }
    }
}
