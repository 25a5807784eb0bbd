namespace VALLATIA.Portable.Model.Server
{
    public sealed class CrackKeyData
    {
        public ServerKey Original { get; set; }
        public ServerKey Target { get; set; }

        /// <summary>
        /// Both keys go through the same ServerKey conversion, so the original and target always
        /// share one wire format.
        /// </summary>
        public static CrackKeyData ToCrackKeyData(VALLATIA.Portable.Model.Key.Key original, VALLATIA.Portable.Model.Key.Key target)
        {
            return new CrackKeyData {Original = ServerKey.ToServerKey(original), Target = ServerKey.ToServerKey(target)};
        }
    }
}
