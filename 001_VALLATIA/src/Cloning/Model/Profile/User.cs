/*
 * Represents a user profile as a set of optional values, each stored in a readonly field that is
 * assigned once by the constructor and exposed through a getter-only property. Generic access goes
 * through Get and Set, which hand this instance to a Property descriptor's Getter or Setter, so
 * updates come back as the User returned by that Setter rather than by changing this one. Equality
 * covers every field: scalars and strings directly, and the three collections through
 * Model.OrderedEquals. GetHashCode mixes the same fields through Model.Hash so that it stays in
 * step with Equals, and ToString renders the profile as JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable;

namespace VALLATIA.Portable.Model.Profile
{
    /// <summary>
    /// This class will provide the user info in the
    /// following format:
    /// <code>
    ///   {
    ///     "id": "1234",
    ///     "firstName": "John",
    ///     "lastName": "Smith",
    ///     "email": "john@example.com",
    ///     "state": "ARIZONA",
    ///     "company": "Example Company",
    ///     "phone": "123-123-1234",
    ///     "fax": "",
    ///     "whoAmI": "Other",
    ///     "privacy": "false",
    ///     "newsletter": "false",
    ///     "interestCategories": [
    ///       "COVER_PAGES"
    ///     ],
    ///     "hasBranolioTools": "true",
    ///     "branolioTools": [
    ///       {
    ///         "manufacturer": "Kappa",
    ///         "model": "PCT52c"
    ///       }
    ///     ],
    ///     "hasOtherManufacturersTools": "true",
    ///     "otherManufacturersTools": [
    ///       {
    ///         "manufacturer": "Konica Minolta",
    ///         "model": "BatchMaster 7117"
    ///       }
    ///     ]
    ///   }
    /// </code>
    /// </summary>
    public sealed class User : IEquatable<User>, VALLATIA.Portable.Model.IUser {
        /// <summary>
        /// This is an instance of an empty value.
        /// </summary>
        public static readonly User Empty = new User();

        /// <summary>
        /// Construct a new instance of User.
        /// </summary>
        public User(
            int? id = null,
            string firstName = null,
            string lastName = null,
            string email = null,
            string state = null,
            string company = null,
            string phone = null,
            string fax = null,
            string whoAmI = null,
            bool? privacy = null,
            bool? newsletter = null,
            HashSet<string> interestCategories = null,
            bool? hasBranolioTools = null,
            List<BranolioTool> branolioTools = null,
            bool? hasOtherManufacturersTools = null,
            List<NonBranolioTool> otherManufacturersTools = null,
            string registeredFrom = null,
            string lang = null,
            bool? hasPassword = null,
            string oldPassword = null,
            string password = null,
            string confirmPassword = null,
            DateTime? registeredAt = null
        ) {
            // Each argument is stored as given, so any argument left out stays null, meaning "not
            // set"; Empty is simply the instance with every field null. The collection arguments
            // are kept by reference, not rebuilt here.
            _id = id;
            _firstName = firstName;
            _lastName = lastName;
            _email = email;
            _state = state;
            _company = company;
            _phone = phone;
            _fax = fax;
            _whoAmI = whoAmI;
            _privacy = privacy;
            _newsletter = newsletter;
            _interestCategories = interestCategories;
            _hasBranolioTools = hasBranolioTools;
            _branolioTools = branolioTools;
            _hasOtherManufacturersTools = hasOtherManufacturersTools;
            _otherManufacturersTools = otherManufacturersTools;
            _registeredFrom = registeredFrom;
            _lang = lang;
            _hasPassword = hasPassword;
            _oldPassword = oldPassword;
            _password = password;
            _confirmPassword = confirmPassword;
            _registeredAt = registeredAt;
        }

        /// <summary>
        /// There are no setters, and the backing fields are readonly, so after construction a value
        /// can only differ by building another User, for example through Set.
        /// </summary>
        public int? Id { get { return _id; } }
        public string FirstName { get { return _firstName; } }
        public string LastName { get { return _lastName; } }
        public string Email { get { return _email; } }
        public string State { get { return _state; } }
        public string Company { get { return _company; } }
        public string Phone { get { return _phone; } }
        public string Fax { get { return _fax; } }
        public string WhoAmI { get { return _whoAmI; } }
        public bool? Privacy { get { return _privacy; } }
        public bool? Newsletter { get { return _newsletter; } }
        public HashSet<string> InterestCategories { get { return _interestCategories; } }
        public bool? HasBranolioTools { get { return _hasBranolioTools; } }
        public List<BranolioTool> BranolioTools { get { return _branolioTools; } }
        public bool? HasOtherManufacturersTools { get { return _hasOtherManufacturersTools; } }
        public List<NonBranolioTool> OtherManufacturersTools { get { return _otherManufacturersTools; } }
        public string RegisteredFrom { get { return _registeredFrom; } }
        public string Lang { get { return _lang; } }
        public bool? HasPassword { get { return _hasPassword; } }
        public string OldPassword { get { return _oldPassword; } }
        public string Password { get { return _password; } }
        public string ConfirmPassword { get { return _confirmPassword; } }
        public DateTime? RegisteredAt { get { return _registeredAt; } }

        /// <summary>
        /// Reading through a Property descriptor lets callers fetch any field generically; the
        /// result is whatever the descriptor's Getter computes from this instance.
        /// </summary>
        public T Get<T>(Property<User, T> property) {
            return property.Getter(this);
        }

        /// <summary>
        /// This instance's readonly fields cannot be reassigned here, so callers must use the
        /// returned User, which is whatever the descriptor's Setter produces.
        /// </summary>
        public User Set<T>(Property<User, T> property, T value) {
            return property.Setter(this, value);
        }

        /// <summary>
        /// The null check and the reference shortcut run first. The as cast then turns any non-User
        /// object into null, which makes the result false before the typed Equals is reached.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            var w = obj as User;
            return (!ReferenceEquals(w, null)) && Equals(w);
        }

        public bool Equals(User other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            // Every field takes part, so two users differing only in, say, ConfirmPassword are not
            // equal. Nullable Equals treats two nulls as equal and null against a value as
            // unequal, for example Privacy null vs false gives false. The static string.Equals is
            // ordinal and case-sensitive, and it copes with nulls on either side. Collections
            // follow whatever rules Model.OrderedEquals applies.
            return (Id.Equals(other.Id)) &&
                   (string.Equals(FirstName, other.FirstName)) &&
                   (string.Equals(LastName, other.LastName)) &&
                   (string.Equals(Email, other.Email)) &&
                   (string.Equals(State, other.State)) &&
                   (string.Equals(Company, other.Company)) &&
                   (string.Equals(Phone, other.Phone)) &&
                   (string.Equals(Fax, other.Fax)) &&
                   (string.Equals(WhoAmI, other.WhoAmI)) &&
                   (Privacy.Equals(other.Privacy)) &&
                   (Newsletter.Equals(other.Newsletter)) &&
                   (VALLATIA.Portable.Model.Model.OrderedEquals(InterestCategories, other.InterestCategories)) &&
                   (HasBranolioTools.Equals(other.HasBranolioTools)) &&
                   (VALLATIA.Portable.Model.Model.OrderedEquals(BranolioTools, other.BranolioTools)) &&
                   (HasOtherManufacturersTools.Equals(other.HasOtherManufacturersTools)) &&
                   (VALLATIA.Portable.Model.Model.OrderedEquals(OtherManufacturersTools, other.OtherManufacturersTools)) &&
                   (string.Equals(RegisteredFrom, other.RegisteredFrom)) &&
                   (string.Equals(Lang, other.Lang)) &&
                   (HasPassword.Equals(other.HasPassword)) &&
                   (string.Equals(OldPassword, other.OldPassword)) &&
                   (string.Equals(Password, other.Password)) &&
                   (string.Equals(ConfirmPassword, other.ConfirmPassword)) &&
                   (RegisteredAt.Equals(other.RegisteredAt));
        }

        /// <summary>
        /// The field list mirrors the one in Equals; adding a field to one without the other would
        /// let equal users hash differently. Each collection is first reduced to a single value by
        /// hashing its elements. A null collection is replaced by an empty one first, so null and
        /// empty hash alike.
        /// </summary>
        public override int GetHashCode() {
            return VALLATIA.Portable.Model.Model.Hash(Id,
                              FirstName,
                              LastName,
                              Email,
                              State,
                              Company,
                              Phone,
                              Fax,
                              WhoAmI,
                              Privacy,
                              Newsletter,
                              VALLATIA.Portable.Model.Model.Hash((InterestCategories ?? new HashSet<string>()).Cast<object>().ToArray()),
                              HasBranolioTools,
                              VALLATIA.Portable.Model.Model.Hash((BranolioTools ?? new List<BranolioTool>()).Cast<object>().ToArray()),
                              HasOtherManufacturersTools,
                              VALLATIA.Portable.Model.Model.Hash((OtherManufacturersTools ?? new List<NonBranolioTool>()).Cast<object>().ToArray()),
                              RegisteredFrom,
                              Lang,
                              HasPassword,
                              OldPassword,
                              Password,
                              ConfirmPassword,
                              RegisteredAt);
        }

        /// <summary>
        /// The static object.Equals returns true when both sides are null and false when only one
        /// is, and otherwise it calls the overridden Equals(object). This lets the operator be used
        /// with null operands without throwing.
        /// </summary>
        public static bool operator ==(User left, User right) {
            return Equals(left, right);
        }

        /// <summary>
        /// Defined as the exact negation of ==, so the two operators can never both be true for the
        /// same pair.
        /// </summary>
        public static bool operator !=(User left, User right) {
            return !Equals(left, right);
        }

        /// <summary>
        /// Only User instances can match. Any other IUser implementation, or null, yields false
        /// even if it carries the same values.
        /// </summary>
        public bool Equals(VALLATIA.Portable.Model.IUser other) {
            var user = other as User;
            return (!ReferenceEquals(user, null)) && Equals(user);
        }

        /// <summary>
        /// The text produced depends entirely on JSONExtensions.ToJSONString, including which
        /// members it writes and how it formats nulls.
        /// </summary>
        public override string ToString() {
            return JSONExtensions.ToJSONString(this);
        }

        /// <summary>
        /// All fields are readonly and are written only by the constructor. Get, Set, Equals and
        /// GetHashCode reach them only through the public properties.
        /// </summary>
        private readonly int? _id;
        private readonly string _firstName;
        private readonly string _lastName;
        private readonly string _email;
        private readonly string _state;
        private readonly string _company;
        private readonly string _phone;
        private readonly string _fax;
        private readonly string _whoAmI;
        private readonly bool? _privacy;
        private readonly bool? _newsletter;
        private readonly HashSet<string> _interestCategories;
        private readonly bool? _hasBranolioTools;
        private readonly List<BranolioTool> _branolioTools;
        private readonly bool? _hasOtherManufacturersTools;
        private readonly List<NonBranolioTool> _otherManufacturersTools;
        private readonly string _registeredFrom;
        private readonly string _lang;
        private readonly bool? _hasPassword;
        private readonly string _oldPassword;
        private readonly string _password;
        private readonly string _confirmPassword;
        private readonly DateTime? _registeredAt;
    }
}
