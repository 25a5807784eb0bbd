using System;
using VALLATIA.Portable.Extensions;

namespace VALLATIA.Portable.Model.Tool
{
    /// <summary>
    /// A key cutting machine of another maker; Model and Type hold the Loc keys the user picked
    /// (OMModel_*, OMType_*). Equality compares Manufacturer, Model and Type ordinally.
    /// </summary>
    public sealed class NonBranolioTool : IEquatable<NonBranolioTool>
    {
        /// <summary>
        /// Each access returns a fresh instance, so changes to one never reach another.
        /// </summary>
        public static NonBranolioTool Default => new NonBranolioTool();

        public String? Manufacturer { get; set; }

        public String? Model { get; set; }

        public String? Type { get; set; }

        public static Boolean operator !=(NonBranolioTool? left, NonBranolioTool? right) => !Object.Equals(left, right);

        public static Boolean operator ==(NonBranolioTool? left, NonBranolioTool? right) => Object.Equals(left, right);

        public Boolean Equals(NonBranolioTool other) =>
            !ReferenceEquals(null, other)
            && String.Equals(Manufacturer, other.Manufacturer) && String.Equals(Model, other.Model) && String.Equals(Type, other.Type);

        public override Boolean Equals(Object? obj) => obj is NonBranolioTool other && Equals(other);

        public override Int32 GetHashCode() => VALLATIA.Portable.Model.Model.Hash(Manufacturer, Model, Type);

        public override String ToString() => this.ToJSONString();
    }
}
