/*
 * Holds a user's profile, password fields, tool lists and interest categories as settable nullable
 * properties, and gives them value semantics. The == and != operators and Equals(object) all lead
 * into Equals(IUser), which compares a subset of the properties and matches the three collections
 * regardless of order. GetHashCode folds all 32 properties through the static Hash helper, after
 * reducing each collection to its own hash. Clone and Merge build fresh users with new collection
 * containers. Merge fills this instance's null values from another user and joins their
 * collections through SafeConcat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Tool;

namespace VALLATIA.Portable.Model {
    /// <summary>
    /// Clone copies every property into a new User. Its set and lists are new containers, so adding
    /// or removing items on the clone leaves this instance's collections unchanged. Null
    /// collections come back as empty ones.
    /// </summary>
    public sealed class User : IUser, IEquatable<IUser> {
        public string City { get; set; }

        public string Company { get; set; }

        public string ConfirmPassword { get; set; }

        public DateTime? CreatedAt { get; set; }

        public string Email { get; set; }

        public string Fax { get; set; }

        public string FirstName { get; set; }

        public string FiscalCode { get; set; }

        public bool? HasBranolioTools { get; set; }

        public bool? HasOtherManufacturersTools { get; set; }

        public bool? HasPassword { get; set; }

        public int? Id { get; set; }

        /// <summary>
        /// May be null. Clone, Merge and GetHashCode treat null as an empty set, but Equals keeps
        /// null and empty apart.
        /// </summary>
        public HashSet<string> InterestCategories { get; set; }

        public List<BranolioTool> BranolioTools { get; set; }

        public string Lang { get; set; }

        public string LastName { get; set; }

        public string Mobile { get; set; }

        public bool? Newsletter { get; set; }

        public string OldPassword { get; set; }

        public List<NonBranolioTool> OtherManufacturersTools { get; set; }

        public string Password { get; set; }

        public string Phone { get; set; }

        public bool? Privacy { get; set; }

        public string Province { get; set; }

        public DateTime? RegisteredAt { get; set; }

        public string RegisteredFrom { get; set; }

        public string State { get; set; }

        public string StreetAddress { get; set; }

        public DateTime? UpdatedAt { get; set; }

        public string VatNumber { get; set; }

        public string WhoAmI { get; set; }

        public string ZipCode { get; set; }

        /// <summary>
        /// Defined through == so the two operators can never disagree.
        /// </summary>
        public static bool operator !=(User left, User right) => !(left == right);

        /// <summary>
        /// This resolves to the static object.Equals. Two references to the same object, or two
        /// nulls, give true. Exactly one null gives false. Otherwise it calls the Equals(object)
        /// override on left.
        /// </summary>
        public static bool operator ==(User left, User right) => Equals(left, right);

        /// <summary>
        /// Clone this <see cref="User"/>
        /// </summary>
        /// <returns>An <see cref="IUser"/> containing the values copied from this instance</returns>
        public IUser Clone() =>
            new User {
                Id = Id,
                FirstName = FirstName,
                LastName = LastName,
                Email = Email,
                OldPassword = OldPassword,
                Password = Password,
                ConfirmPassword = ConfirmPassword,
                State = State,
                Company = Company,
                Phone = Phone,
                Fax = Fax,
                Mobile = Mobile,
                WhoAmI = WhoAmI,
                StreetAddress = StreetAddress,
                City = City,
                Province = Province,
                ZipCode = ZipCode,
                VatNumber = VatNumber,
                FiscalCode = FiscalCode,
                RegisteredFrom = RegisteredFrom,
                Lang = Lang,
                Privacy = Privacy,
                RegisteredAt = RegisteredAt,
                CreatedAt = CreatedAt,
                UpdatedAt = UpdatedAt,
                HasPassword = HasPassword,
                Newsletter = Newsletter,
                HasBranolioTools = HasBranolioTools,
                HasOtherManufacturersTools = HasOtherManufacturersTools,
                InterestCategories = new HashSet<string>(
                    InterestCategories ?? new HashSet<string>()
                ),
                BranolioTools = (BranolioTools ?? new List<BranolioTool>()).ToList(),
                OtherManufacturersTools = (
                    OtherManufacturersTools ?? new List<NonBranolioTool>()
                ).ToList()
            };

        /// <summary>
        /// Tell if the supplied object is equal to the current one
        /// </summary>
        /// <param name="obj">The object to check</param>
        /// <returns><c>True</c> if the two objects contains the same reference or the supplied object is equal to
        /// the current <see cref="User"/>; <c>False</c> otherwise</returns>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            // A non-null object that is not an IUser is never equal. Any other IUser
            // implementation is compared field by field through the typed overload.
            return obj is IUser result && this.Equals(result);
        }

        /// <summary>
        /// Tell if the supplied user is equal to the current one
        /// </summary>
        /// <param name="other">The user to check</param>
        /// <returns><c>True</c> if the two objects contains the same reference or the supplied user is equal to
        /// the current <see cref="User"/>; <c>False</c> otherwise</returns>
        public bool Equals(IUser other) {
            if (other == null) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            // Id, Mobile, StreetAddress, City, Province, ZipCode, VatNumber, FiscalCode,
            // RegisteredAt, CreatedAt and UpdatedAt are not compared, so users that differ only in
            // those still count as equal. string.Equals is ordinal and case-sensitive. A nullable
            // flag that is null equals only another null, so null versus false gives false.
            if (
                string.Equals(FirstName, other.FirstName) &&
                string.Equals(LastName, other.LastName) &&
                string.Equals(Email, other.Email) &&
                string.Equals(OldPassword, other.OldPassword) &&
                string.Equals(Password, other.Password) &&
                string.Equals(ConfirmPassword, other.ConfirmPassword) &&
                string.Equals(State, other.State) &&
                string.Equals(Company, other.Company) &&
                string.Equals(Phone, other.Phone) &&
                string.Equals(Fax, other.Fax) &&
                string.Equals(WhoAmI, other.WhoAmI) &&
                string.Equals(RegisteredFrom, other.RegisteredFrom) &&
                string.Equals(Lang, other.Lang) &&
                Privacy.Equals(other.Privacy) &&
                HasPassword.Equals(other.HasPassword) &&
                Newsletter.Equals(other.Newsletter) &&
                HasBranolioTools.Equals(other.HasBranolioTools) &&
                HasOtherManufacturersTools.Equals(other.HasOtherManufacturersTools) &&
                OrderedEquals(InterestCategories, other.InterestCategories) &&
                OrderedEquals(BranolioTools, other.BranolioTools)
            ) {
                // The tool list from other manufacturers is the last check and decides the result
                // once everything above matched.
                return OrderedEquals(OtherManufacturersTools, other.OtherManufacturersTools);
            }
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a user object
        /// </summary>
        /// <returns>A hash code for this instance that is suitable for use in hashing algorithms
        /// and data structures such as a hash table</returns>
        public override int GetHashCode() => Hash(
            Id,
            FirstName,
            LastName,
            Email,
            OldPassword,
            Password,
            ConfirmPassword,
            State,
            Company,
            Phone,
            Fax,
            Mobile,
            WhoAmI,
            StreetAddress,
            City,
            Province,
            ZipCode,
            VatNumber,
            FiscalCode,
            Lang,
            Privacy,
            RegisteredAt,
            CreatedAt,
            UpdatedAt,
            HasPassword,
            Newsletter,
            HasBranolioTools,
            HasOtherManufacturersTools,
            RegisteredFrom,
            Hash((BranolioTools ?? new List<BranolioTool>()).ToArray()),
            Hash((OtherManufacturersTools ?? new List<NonBranolioTool>()).ToArray()),
            Hash((InterestCategories ?? new HashSet<string>()).ToArray())
        );

        /// <summary>
        /// Merge the current <see cref="User"/> with the supplied one. Current values have the priority
        /// over the other <see cref="User"/> values.
        /// </summary>
        /// <param name="other">The <see cref="User"/> that will be merged into the current one</param>
        /// <returns>A new <see cref="User"/> that contains the result of the merge between the current and the
        /// supplied <see cref="User"/></returns>
        public User Merge(User other) {
            // A null argument returns this same instance, not a copy. A caller that mutates the
            // result therefore mutates the original.
            if (other == null) {
                return this;
            }
            // For each scalar property, a non-null value on this user wins, even an empty string
            // or false. For example, Phone "" here and "123" on other keeps "", while Phone null
            // here takes "123". The two lists keep duplicates from both sides, whereas
            // InterestCategories {"a","b"} merged with {"b","c"} becomes {"a","b","c"} because the
            // HashSet drops repeats.
            var result = new User {
                Id = Id ?? other.Id,
                FirstName = FirstName ?? other.FirstName,
                LastName = LastName ?? other.LastName,
                Email = Email ?? other.Email,
                OldPassword = OldPassword ?? other.OldPassword,
                Password = Password ?? other.Password,
                ConfirmPassword = ConfirmPassword ?? other.ConfirmPassword,
                State = State ?? other.State,
                Company = Company ?? other.Company,
                Phone = Phone ?? other.Phone,
                Fax = Fax ?? other.Fax,
                Mobile = Mobile ?? other.Mobile,
                WhoAmI = WhoAmI ?? other.WhoAmI,
                StreetAddress = StreetAddress ?? other.StreetAddress,
                City = City ?? other.City,
                Province = Province ?? other.Province,
                ZipCode = ZipCode ?? other.ZipCode,
                VatNumber = VatNumber ?? other.VatNumber,
                FiscalCode = FiscalCode ?? other.FiscalCode,
                Lang = Lang ?? other.Lang,
                Privacy = Privacy ?? other.Privacy,
                RegisteredAt = RegisteredAt ?? other.RegisteredAt,
                CreatedAt = CreatedAt ?? other.CreatedAt,
                UpdatedAt = UpdatedAt ?? other.UpdatedAt,
                RegisteredFrom = RegisteredFrom ?? other.RegisteredFrom,
                HasPassword = HasPassword ?? other.HasPassword,
                Newsletter = Newsletter ?? other.Newsletter,
                HasBranolioTools = HasBranolioTools ?? other.HasBranolioTools,
                BranolioTools = SafeConcat(BranolioTools, other.BranolioTools).ToList(),
                HasOtherManufacturersTools = HasOtherManufacturersTools
                    ?? other.HasOtherManufacturersTools,
                InterestCategories = new HashSet<string>(
                    SafeConcat(InterestCategories, other.InterestCategories)
                ),
                OtherManufacturersTools = SafeConcat(
                    OtherManufacturersTools,
                    other.OtherManufacturersTools
                ).ToList()
            };
            return result;
        }

        /// <summary>
        /// Show a valid JSON representation of this object
        /// </summary>
        /// <returns>The JSON associated to this <see cref="User"/></returns>
        public override string ToString() => this.ToJSONString();

        /// <summary>
        /// Null contributes 0 instead of throwing. A null property still shifts the running hash
        /// through the multiply in Hash, so its position matters.
        /// </summary>
        private static int GetHashCode(object input) => input?.GetHashCode() ?? 0;

        /// <summary>
        /// Multiplication binds tighter than XOR, so each step is (current * 397) ^ hash(piece),
        /// starting from 0. For example, Hash(1, 2) gives 0*397^1 = 1, then 1*397^2 = 399.
        /// GetHashCode calls this twice over. Each collection is first hashed on its own, and that
        /// int becomes one piece of the outer call. A string[] from InterestCategories is passed as
        /// the params array itself, so each string is folded in individually.
        /// </summary>
        private static int Hash(params object[] toHash) => toHash.Aggregate(
            0,
            (current, piece) => current * 397 ^ GetHashCode(piece)
        );

        /// <summary>
        /// Compares two sequences as unordered collections, for use by Equals(IUser).
        /// </summary>
        private static bool OrderedEquals<T>(
            IEnumerable<T> left,
            IEnumerable<T> right
        ) where T : IEquatable<T> {
            if (left == null || right == null) {
                // Two nulls are equal. A null paired with a non-null is not, so a null
                // InterestCategories differs from an empty one.
                return left == null == (right == null);
            }
            // Both sides are sorted by their ToString text before ArrayEquals, so the same items
            // listed in different orders line up. OrderBy is stable, which keeps the input order
            // of items whose text ties.
            return left.OrderBy(t => t.ToString()).ArrayEquals(right.OrderBy(t => t.ToString()));
        }

        /// <summary>
        /// Joins two possibly null sequences without throwing. It returns the non-null side when
        /// only one is present, and a lazy Concat when both are.
        /// </summary>
        private static IEnumerable<T> SafeConcat<T>(IEnumerable<T> left, IEnumerable<T> right) {
            if (left != null) {
                // The left sequence is returned as is, not copied. Merge wraps the result in
                // ToList or a new HashSet, so the merged user does not share the original
                // container.
                return right == null ? left : left.Concat(right);
            }
            // When both sides are null, an empty array gives callers something to enumerate, so
            // Merge yields empty collections rather than null.
            return right ?? new T[0];
        }
    }
}
