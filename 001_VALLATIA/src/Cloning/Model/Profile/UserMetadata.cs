using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model;
using VALLATIA.Portable;

namespace VALLATIA.Cloning.Model.Profile
{
    /// <summary>
    /// These are copy-with-one-field-changed helpers grouped by field type. Each enum lists the
    /// fields of one type. A Getter/Setter pair wraps the Get/Set extension so it can be passed
    /// around as a delegate.
    /// </summary>
    public static class UserMetadata {
        public static Getter<User, int?> Getter(NullableIntField field) {
            // The lambda defers the field lookup. An unknown enum value throws only when the
            // delegate is invoked, not when it is created.
            return (input => input.Get(field));
        }

        public static Setter<User, int?> Setter(NullableIntField field) {
            return ((input, value) => input.Set(field, value));
        }

        /// <summary>
        /// A null input throws ArgumentNullException. An enum value outside the listed members, for
        /// example a cast integer, throws ArgumentOutOfRangeException.
        /// </summary>
        public static int? Get(this User input, NullableIntField field) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case NullableIntField.Id:
                    return input.Id;
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        /// <summary>
        /// This builds a new User with only Id replaced. All other fields, including the collection
        /// references, are passed through unchanged, so the copy shares its lists and set with the
        /// input.
        /// </summary>
        public static User Set(this User input, NullableIntField field, int? value) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case NullableIntField.Id:
                    return new User(id: value,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public enum NullableIntField {
            Id
        }

        public static Getter<User, string> Getter(StringField field) {
            return (input => input.Get(field));
        }

        public static Setter<User, string> Setter(StringField field) {
            return ((input, value) => input.Set(field, value));
        }

        /// <summary>
        /// Every member of StringField must have a case here. A member added to the enum without a
        /// case reaches the default and throws.
        /// </summary>
        public static string Get(this User input, StringField field) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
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
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        /// <summary>
        /// Each case repeats the full constructor call with one argument swapped for value. A new
        /// constructor parameter must be added to every case in every Set method, or that field is
        /// silently reset to its default null on each copy.
        /// </summary>
        public static User Set(this User input, StringField field, string value) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case StringField.FirstName:
                    return new User(id: input.Id,
                                    firstName: value,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.LastName:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: value,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.Email:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: value,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.State:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: value,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.Company:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: value,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.Phone:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: value,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.Fax:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: value,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.WhoAmI:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: value,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.RegisteredFrom:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: value,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.Lang:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: value,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.OldPassword:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: value,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.Password:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: value,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case StringField.ConfirmPassword:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: value,
                                    registeredAt: input.RegisteredAt);
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public enum StringField {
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
            OldPassword,
            Password,
            ConfirmPassword
        }

        public static Getter<User, bool?> Getter(NullableBooleanField field) {
            return (input => input.Get(field));
        }

        public static Setter<User, bool?> Setter(NullableBooleanField field) {
            return ((input, value) => input.Set(field, value));
        }

        /// <summary>
        /// The five flags are nullable. Null means unset and stays distinct from false in both
        /// Equals and GetHashCode.
        /// </summary>
        public static bool? Get(this User input, NullableBooleanField field) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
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
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        /// <summary>
        /// Changing a Has flag leaves the matching tool list untouched. The copy can therefore
        /// hold, for example, HasBranolioTools false alongside a non-empty BranolioTools list.
        /// </summary>
        public static User Set(this User input, NullableBooleanField field, bool? value) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case NullableBooleanField.Privacy:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: value,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case NullableBooleanField.Newsletter:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: value,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case NullableBooleanField.HasBranolioTools:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: value,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case NullableBooleanField.HasOtherManufacturersTools:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: value,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                case NullableBooleanField.HasPassword:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: value,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public enum NullableBooleanField {
            Privacy,
            Newsletter,
            HasBranolioTools,
            HasOtherManufacturersTools,
            HasPassword
        }

        public static Getter<User, HashSet<string>> Getter(HashSetOfStringField field) {
            return (input => input.Get(field));
        }

        public static Setter<User, HashSet<string>> Setter(HashSetOfStringField field) {
            return ((input, value) => input.Set(field, value));
        }

        public static HashSet<string> Get(this User input, HashSetOfStringField field) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case HashSetOfStringField.InterestCategories:
                    return input.InterestCategories;
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        /// <summary>
        /// The new set is stored by reference, not copied. Later changes by the caller to that set
        /// show up in the returned User and change its hash.
        /// </summary>
        public static User Set(this User input, HashSetOfStringField field, HashSet<string> value) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case HashSetOfStringField.InterestCategories:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: value,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public enum HashSetOfStringField {
            InterestCategories
        }

        public static Getter<User, List<BranolioTool>> Getter(ListOfBranolioToolField field) {
            return (input => input.Get(field));
        }

        public static Setter<User, List<BranolioTool>> Setter(ListOfBranolioToolField field) {
            return ((input, value) => input.Set(field, value));
        }

        public static List<BranolioTool> Get(this User input, ListOfBranolioToolField field) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case ListOfBranolioToolField.BranolioTools:
                    return input.BranolioTools;
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        /// <summary>
        /// The list is stored by reference, as in the other collection setters. The input and the
        /// copy share every list the call does not replace.
        /// </summary>
        public static User Set(this User input, ListOfBranolioToolField field, List<BranolioTool> value) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case ListOfBranolioToolField.BranolioTools:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: value,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public enum ListOfBranolioToolField {
            BranolioTools
        }

        public static Getter<User, List<NonBranolioTool>> Getter(ListOfNonBranolioToolField field) {
            return (input => input.Get(field));
        }

        public static Setter<User, List<NonBranolioTool>> Setter(ListOfNonBranolioToolField field) {
            return ((input, value) => input.Set(field, value));
        }

        public static List<NonBranolioTool> Get(this User input, ListOfNonBranolioToolField field) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case ListOfNonBranolioToolField.OtherManufacturersTools:
                    return input.OtherManufacturersTools;
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public static User Set(this User input, ListOfNonBranolioToolField field, List<NonBranolioTool> value) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case ListOfNonBranolioToolField.OtherManufacturersTools:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: value,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: input.RegisteredAt);
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public enum ListOfNonBranolioToolField {
            OtherManufacturersTools
        }

        public static Getter<User, DateTime?> Getter(NullableDateTimeField field) {
            return (input => input.Get(field));
        }

        public static Setter<User, DateTime?> Setter(NullableDateTimeField field) {
            return ((input, value) => input.Set(field, value));
        }

        public static DateTime? Get(this User input, NullableDateTimeField field) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case NullableDateTimeField.RegisteredAt:
                    return input.RegisteredAt;
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        /// <summary>
        /// The value is stored as given. Its DateTimeKind is not normalized, and
        /// RegisteredAt.Equals compares ticks only, so a Utc and a Local value with the same ticks
        /// count as equal.
        /// </summary>
        public static User Set(this User input, NullableDateTimeField field, DateTime? value) {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            switch (field) {
                case NullableDateTimeField.RegisteredAt:
                    return new User(id: input.Id,
                                    firstName: input.FirstName,
                                    lastName: input.LastName,
                                    email: input.Email,
                                    state: input.State,
                                    company: input.Company,
                                    phone: input.Phone,
                                    fax: input.Fax,
                                    whoAmI: input.WhoAmI,
                                    privacy: input.Privacy,
                                    newsletter: input.Newsletter,
                                    interestCategories: input.InterestCategories,
                                    hasBranolioTools: input.HasBranolioTools,
                                    branolioTools: input.BranolioTools,
                                    hasOtherManufacturersTools: input.HasOtherManufacturersTools,
                                    otherManufacturersTools: input.OtherManufacturersTools,
                                    registeredFrom: input.RegisteredFrom,
                                    lang: input.Lang,
                                    hasPassword: input.HasPassword,
                                    oldPassword: input.OldPassword,
                                    password: input.Password,
                                    confirmPassword: input.ConfirmPassword,
                                    registeredAt: value);
                default:
                    throw new ArgumentOutOfRangeException("field", field, "Unexpected field");
            }
        }

        public enum NullableDateTimeField {
            RegisteredAt
        }
    }
}
