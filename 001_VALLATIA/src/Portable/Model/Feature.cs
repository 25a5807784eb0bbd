/*
 * A feature whose identity is its Id alone: equality and the hash ignore Active, Code,
 * Description, Transponder and Url, and ToString shows the Description.
 */
using System;

namespace VALLATIA.Portable.Model
{
    public sealed class Feature : IEquatable<Feature>
    {
        public Boolean Active { get; set; }

        public String Code { get; set; }

        public String Description { get; set; }

        public Int32? Id { get; set; }

        public String Transponder { get; set; }

        public String Url { get; set; }

        public static Boolean operator !=(Feature left, Feature right) => !Object.Equals(left, right);

        public static Boolean operator ==(Feature left, Feature right) => Object.Equals(left, right);

        public Boolean Equals(Feature other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // This is a lifted comparison, so 5 against null counts as different, while two null
            // Ids pass; two features without an Id are therefore equal.
            if (Id != other.Id)
            {
                return false;
            }

            return Id.HasValue == other.Id.HasValue;
        }

        public override Boolean Equals(Object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is Feature other && Equals(other);
        }

        /// <summary>
        /// A null Id hashes to 0, in line with null Ids being equal.
        /// </summary>
        public override Int32 GetHashCode() => Id?.GetHashCode() ?? 0;

        public override String ToString() => Description;
    }
}
