/*
 * Gives enum-selected read and replace access to the 23 User properties that this file passes to
 * the User constructor, grouped by property type so each Get and Set overload is strongly typed.
 * Get reads one property. Set never alters its input: it builds a new User, copying every property
 * from input except the chosen one, which takes value. Getter and Setter wrap those calls in
 * delegates that capture the field, so code can choose a property at runtime. Every path throws
 * ArgumentNullException for a null User and ArgumentOutOfRangeException for a field value that the
 * switches do not list.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI.Profile;

namespace VALLATIA.Portable.Model.Profile
{
    public static class UserMetadata
    {
        /// <summary>
        /// Selects one of the 13 string properties. The member order differs from the constructor
        /// order: FirstName is 1st here but the 2nd argument, and RegisteredFrom is 9th here but
        /// the 17th argument. Enum position therefore cannot be used to find an argument slot.
        /// </summary>
        public enum StringField
        {
            /// <summary>
            /// Members take implicit values from 0 in declaration order, so FirstName is 0 and
            /// ConfirmPassword is 12; inserting a member shifts the values of all later ones.
            /// </summary>
            FirstName,
            LastName,
            Email,
            State,
            Company,
            Phone,
            Fax,
            WhoAmI,
            RegisteredFrom,
            Lang,
            /// <summary>
            /// These three are plain string fields here: neither Get nor Set checks that Password
            /// and ConfirmPassword agree.
            /// </summary>
            OldPassword,
            Password,
            ConfirmPassword
        }

        /// <summary>
        /// Single-member enums like this one still go through a switch with a throwing default, so
        /// any added member needs its own case in both Get and Set or it throws at run time, even
        /// though the code compiles.
        /// </summary>
        public enum NullableIntField
        {
            Id
        }

        /// <summary>
        /// Five nullable flags; null is a third state apart from false, and both Get and Set pass
        /// it through unchanged.
        /// </summary>
        public enum NullableBooleanField
        {
            Privacy,
            Newsletter,
            HasBranolioTools,
            HasOtherManufacturersTools,
            HasPassword
        }

        /// <summary>
        /// The category set is read and replaced only as a whole; nothing here adds single entries
        /// to it or removes them.
        /// </summary>
        public enum HashSetOfStringField
        {
            InterestCategories
        }

        /// <summary>
        /// Fields of type List&lt;BranolioTool&gt;.
        /// </summary>
        public enum ListOfBranolioToolField
        {
            /// <summary>
            /// Setting this list leaves its companion flag in NullableBooleanField as it was.
            /// </summary>
            BranolioTools
        }

        /// <summary>
        /// Fields of type List&lt;NonBranolioTool&gt;.
        /// </summary>
        public enum ListOfNonBranolioToolField
        {
            /// <summary>
            /// Maps to the 16th constructor argument, the slot right after its own flag.
            /// </summary>
            OtherManufacturersTools
        }

        public enum NullableDateTimeField
        {
            /// <summary>
            /// Maps to the 23rd and last constructor argument.
            /// </summary>
            RegisteredAt
        }

        /// <summary>
        /// Builds a reusable reader for one int field. field is captured and checked only when the
        /// delegate runs, so an out-of-range value yields a delegate that throws on every call
        /// instead of failing here.
        /// </summary>
        public static Getter<User, int?> Getter(NullableIntField field)
        {
            return (input) => Get(input, field);
        }

        /// <summary>
        /// The writer delegate forwards (input, value) to the Set overload for this enum; like the
        /// getter, it validates nothing when it is created.
        /// </summary>
        public static Setter<User, int?> Setter(NullableIntField field)
        {
            return (input, value) => Set(input, field, value);
        }

        /// <summary>
        /// Null input is rejected before field is examined, so a null User paired with an invalid
        /// field reports the null argument.
        /// </summary>
        public static int? Get(this User input, NullableIntField field)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            // Each Get overload is a direct switch from member to property; the default branch is
            // reached only by a value cast from an integer outside the declared members, such as
            // (NullableIntField)5.
            switch (field)
            {
                case NullableIntField.Id:
                    return input.Id;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// Returns a replacement User and leaves input holding its old Id. A null value is not
        /// rejected here and goes to the constructor as is. [PublicAPI] only marks the member as
        /// used from outside for JetBrains analysis and has no run-time effect.
        /// </summary>
        [PublicAPI]
        public static User Set(this User input, NullableIntField field, int? value)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case NullableIntField.Id:
                    // value fills the 1st slot, and the other 22 arguments are read from input in
                    // constructor order. The arguments are positional, so all 23 new User calls in
                    // this file must change together whenever the constructor's parameter list
                    // changes.
                    return new User(
                        value,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );

                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// Returns one delegate per string field, which can then be applied to any number of User
        /// instances.
        /// </summary>
        public static Getter<User, string> Getter(StringField field)
        {
            return (input) => Get(input, field);
        }

        /// <summary>
        /// Each call of the returned delegate goes through Set, which builds a new User and leaves
        /// the one passed in unchanged, so the caller must keep the User that Set builds to see the
        /// change.
        /// </summary>
        public static Setter<User, string> Setter(StringField field)
        {
            return (input, value) => Set(input, field, value);
        }

        /// <summary>
        /// Returns the property as stored, with no trimming and no conversion between empty and
        /// null.
        /// </summary>
        public static string Get(this User input, StringField field)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case StringField.FirstName:
                    return input.FirstName;
                case StringField.LastName:
                    return input.LastName;
                case StringField.Email:
                    return input.Email;
                case StringField.State:
                    return input.State;
                case StringField.Company:
                    return input.Company;
                case StringField.Phone:
                    return input.Phone;
                case StringField.Fax:
                    return input.Fax;
                case StringField.WhoAmI:
                    return input.WhoAmI;
                case StringField.RegisteredFrom:
                    return input.RegisteredFrom;
                case StringField.Lang:
                    return input.Lang;
                case StringField.OldPassword:
                    return input.OldPassword;
                case StringField.Password:
                    return input.Password;
                case StringField.ConfirmPassword:
                    return input.ConfirmPassword;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// Slots 2 to 9 all take strings, so value placed in the wrong one would still compile;
        /// each case below therefore names its slot. Example: input.Set(StringField.FirstName,
        /// "A").Set(StringField.Email, "b") builds two Users, and the second keeps FirstName "A"
        /// because Set copies every other property from its input.
        /// </summary>
        [PublicAPI]
        public static User Set(this User input, StringField field, string value)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                // value is the 2nd argument, in place of input.FirstName.
                case StringField.FirstName:
                    return new User(
                        input.Id,
                        value,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 3rd argument; FirstName before it still comes from input.
                case StringField.LastName:
                    return new User(
                        input.Id,
                        input.FirstName,
                        value,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 4th argument, between LastName and State.
                case StringField.Email:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        value,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 5th argument, between Email and Company.
                case StringField.State:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        value,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 6th argument, between State and Phone.
                case StringField.Company:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        value,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 7th argument, between Company and Fax.
                case StringField.Phone:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        value,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 8th argument, just before WhoAmI.
                case StringField.Fax:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        value,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 9th argument, the last of the run of strings before the Privacy
                // flag.
                case StringField.WhoAmI:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        value,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // RegisteredFrom is the 9th enum member but the 17th argument, after both tool
                // lists; value goes there.
                case StringField.RegisteredFrom:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        value,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 18th argument, just before the HasPassword flag.
                case StringField.Lang:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        value,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 20th argument; the HasPassword flag in slot 19 keeps the input's
                // value whatever this string becomes.
                case StringField.OldPassword:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        value,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 21st argument; ConfirmPassword keeps its old content, so setting
                // Password alone may leave the two strings different until ConfirmPassword is set
                // as well.
                case StringField.Password:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        value,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 22nd argument, the last one before RegisteredAt.
                case StringField.ConfirmPassword:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        value,
                        input.RegisteredAt
                    );
                // Reached only by a value outside the 13 members, and no User is built.
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// The delegate returns null when the flag is unset, and callers must tell that apart from
        /// false.
        /// </summary>
        public static Getter<User, bool?> Getter(NullableBooleanField field)
        {
            return (input) => Get(input, field);
        }

        /// <summary>
        /// Passing null through this delegate returns the flag to the unset state, not to false.
        /// </summary>
        public static Setter<User, bool?> Setter(NullableBooleanField field)
        {
            return (input, value) => Set(input, field, value);
        }

        /// <summary>
        /// Returns the flag exactly as stored, including null.
        /// </summary>
        public static bool? Get(this User input, NullableBooleanField field)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case NullableBooleanField.Privacy:
                    return input.Privacy;
                case NullableBooleanField.Newsletter:
                    return input.Newsletter;
                case NullableBooleanField.HasBranolioTools:
                    return input.HasBranolioTools;
                case NullableBooleanField.HasOtherManufacturersTools:
                    return input.HasOtherManufacturersTools;
                case NullableBooleanField.HasPassword:
                    return input.HasPassword;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// value replaces only the chosen flag. Changing HasBranolioTools or
        /// HasOtherManufacturersTools does not touch the matching tool list, and changing
        /// HasPassword does not touch the password strings. Keeping them consistent is up to the
        /// caller.
        /// </summary>
        public static User Set(this User input, NullableBooleanField field, bool? value)
        {
            // input is the only argument checked; value may be null, true or false and is stored
            // as given.
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                // value is the 10th argument, the first slot after the strings.
                case NullableBooleanField.Privacy:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        value,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 11th argument, right after Privacy.
                case NullableBooleanField.Newsletter:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        value,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                case NullableBooleanField.HasBranolioTools:
                    // HasBranolioTools is the 13th argument, just before BranolioTools.
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        value,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 15th argument, between the first tool list and the second.
                case NullableBooleanField.HasOtherManufacturersTools:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        value,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                // value is the 19th argument, ahead of the three password strings.
                case NullableBooleanField.HasPassword:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        value,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// The field is captured, so one delegate serves every User it is later applied to.
        /// </summary>
        public static Getter<User, HashSet<string>> Getter(HashSetOfStringField field)
        {
            return (input) => Get(input, field);
        }

        public static Setter<User, HashSet<string>> Setter(HashSetOfStringField field)
        {
            return (input, value) => Set(input, field, value);
        }

        /// <summary>
        /// The set comes straight from the property and no new set is built here, so changes a
        /// caller makes to it do not go through Set.
        /// </summary>
        public static HashSet<string> Get(this User input, HashSetOfStringField field)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case HashSetOfStringField.InterestCategories:
                    return input.InterestCategories;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// Replaces the whole set. To add one category, a caller reads the set with Get, builds the
        /// new set and passes it here; this method passes value on without copying it.
        /// </summary>
        [PublicAPI]
        public static User Set(this User input, HashSetOfStringField field, HashSet<string> value)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case HashSetOfStringField.InterestCategories:
                    // value goes into the 12th slot, between Newsletter and HasBranolioTools.
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        value,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        public static Getter<User, List<BranolioTool>> Getter(ListOfBranolioToolField field)
        {
            return (input) => Get(input, field);
        }

        public static Setter<User, List<BranolioTool>> Setter(ListOfBranolioToolField field)
        {
            return (input, value) => Set(input, field, value);
        }

        /// <summary>
        /// Returns the stored list as it is; an empty list and null both come back unchanged.
        /// </summary>
        public static List<BranolioTool> Get(this User input, ListOfBranolioToolField field)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case ListOfBranolioToolField.BranolioTools:
                    return input.BranolioTools;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// Replaces only the list. A caller who wants the matching flag to agree with it must also
        /// call Set with the corresponding NullableBooleanField member.
        /// </summary>
        [PublicAPI]
        public static User Set(this User input, ListOfBranolioToolField field, List<BranolioTool> value)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case ListOfBranolioToolField.BranolioTools:
                    // value goes into the 14th slot, after HasBranolioTools.
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        value,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        public static Getter<User, List<NonBranolioTool>> Getter(ListOfNonBranolioToolField field)
        {
            return (input) => Get(input, field);
        }

        public static Setter<User, List<NonBranolioTool>> Setter(ListOfNonBranolioToolField field)
        {
            return (input, value) => Set(input, field, value);
        }

        /// <summary>
        /// Like the other list getter, it returns the stored list without building a new one.
        /// </summary>
        public static List<NonBranolioTool> Get(this User input, ListOfNonBranolioToolField field)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case ListOfNonBranolioToolField.OtherManufacturersTools:
                    return input.OtherManufacturersTools;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// Replaces the second tool list; as with the first, its flag is not updated.
        /// </summary>
        [PublicAPI]
        public static User Set(this User input, ListOfNonBranolioToolField field, List<NonBranolioTool> value)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                // value is the 16th argument, immediately after its flag in slot 15.
                case ListOfNonBranolioToolField.OtherManufacturersTools:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        value,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        input.RegisteredAt
                    );
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        public static Getter<User, DateTime?> Getter(NullableDateTimeField field)
        {
            return (input) => Get(input, field);
        }

        public static Setter<User, DateTime?> Setter(NullableDateTimeField field)
        {
            return (input, value) => Set(input, field, value);
        }

        /// <summary>
        /// Returns the stored timestamp, or null when none is set.
        /// </summary>
        public static DateTime? Get(this User input, NullableDateTimeField field)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                case NullableDateTimeField.RegisteredAt:
                    return input.RegisteredAt;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }

        /// <summary>
        /// Replaces only the timestamp; null is accepted and passed through.
        /// </summary>
        [PublicAPI]
        public static User Set(this User input, NullableDateTimeField field, DateTime? value)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            switch (field)
            {
                // value is the final argument; no time-zone or Kind conversion is applied here.
                case NullableDateTimeField.RegisteredAt:
                    return new User(
                        input.Id,
                        input.FirstName,
                        input.LastName,
                        input.Email,
                        input.State,
                        input.Company,
                        input.Phone,
                        input.Fax,
                        input.WhoAmI,
                        input.Privacy,
                        input.Newsletter,
                        input.InterestCategories,
                        input.HasBranolioTools,
                        input.BranolioTools,
                        input.HasOtherManufacturersTools,
                        input.OtherManufacturersTools,
                        input.RegisteredFrom,
                        input.Lang,
                        input.HasPassword,
                        input.OldPassword,
                        input.Password,
                        input.ConfirmPassword,
                        value
                    );
                // Reached only by a value cast from outside the single declared member.
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Unexpected field");
            }
        }
    }
}
