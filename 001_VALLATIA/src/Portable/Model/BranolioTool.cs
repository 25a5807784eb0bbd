/*
 * A tool record identified by Model and Serial, with optional Features, Accessories and a Uid.
 * Equality and hashing use only Model and Serial, so tools that differ in Uid, Features or
 * Accessories still compare equal. IsOkAsync checks the model/serial pair against the model type
 * that the server utilities report. WithAccessories returns a changed copy and leaves the instance
 * as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;

namespace VALLATIA.Portable.Model.Tool
{
    public sealed class BranolioTool : IEquatable<BranolioTool>
    {
        public List<Accessory>? Accessories { get; set; }

        /// <summary>
        /// Builds a new empty instance on every read, so a change to one Default never reaches the
        /// next.
        /// </summary>
        public static BranolioTool Default => new BranolioTool();

        public List<Feature>? Features { get; set; }

        public String? Model { get; set; }

        public String? Serial { get; set; }

        public String? Uid { get; set; }

        public static Boolean operator !=(BranolioTool? left, BranolioTool? right) => !Object.Equals(left, right);

        public static Boolean operator ==(BranolioTool? left, BranolioTool? right) => Object.Equals(left, right);

        public Boolean Equals(BranolioTool other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Both strings use ordinal comparison, and null matches only null, so two tools with
            // both fields null are equal.
            return String.Equals(Model, other.Model) && (String.Equals(Serial, other.Serial));
        }

        public override Boolean Equals(Object? obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is BranolioTool other && Equals(other);
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                Int32 hashCode = (Model?.GetHashCode() ?? 0);
                // Mixes the two hashes with the factor 397 inside unchecked, so overflow wraps; a
                // null field adds 0, which keeps the hash consistent with Equals.
                return (hashCode * 397) ^ (Serial?.GetHashCode() ?? 0);
            }
        }

        /// <summary>
        /// With no model, the tool is OK only if the serial is blank too. With a model, a blank
        /// serial passes unless the type is Strict, and any other serial must be exactly 11
        /// characters long: "ABC" fails and "12345678901" passes.
        /// </summary>
        public AsyncFlow<Boolean> IsOkAsync(IServerUtils application) =>
            String.IsNullOrWhiteSpace(Model)
                ? String.IsNullOrWhiteSpace(Serial)
                : application.GetModelTypeAsync(Model).Select(type => String.IsNullOrWhiteSpace(Serial) ? type != ApplicationModelsExtensions.ModelType.Strict : Serial.Length == 11);

        public override String ToString() => this.ToJSONString();

        /// <summary>
        /// Accessories becomes a new list, or stays null; Features is the same list object shared
        /// with this instance.
        /// </summary>
        public BranolioTool WithAccessories(IEnumerable<Accessory>? accessories) =>
            new BranolioTool
            {
                Model = Model,
                Serial = Serial,
                Uid = Uid,
                Features = Features,
                Accessories = accessories?.ToList()
            };
    }
}
