namespace VALLATIA.Portable.Model.Server
{
    public class PromotePackage
    {
        /// <summary>
        /// Frames is null when the JSON omits it, not an empty array.
        /// </summary>
        public string[] Frames { get; set; }
    }
}
