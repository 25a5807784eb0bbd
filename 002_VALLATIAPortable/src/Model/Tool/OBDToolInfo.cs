using VALLATIA.Portable.Model.Server;
using Newtonsoft.Json;

namespace VALLATIA.Portable.Model.Tool
{
    public class OBDToolInfo : IToolInfo
    {
        /// <summary>
        /// JsonIgnore has no effect on a const, since Json.NET never serializes constants; the
        /// value reaches JSON only through Type.
        /// </summary>
        [JsonIgnore] public const string OBDType = "jifeline";
        public OBDToolInfo(string serial)
        {
            this.Serial = serial;
        }
        public string Serial { get; }
        /// <summary>
        /// Every instance reports the same fixed type, whatever serial it was built with.
        /// </summary>
        public string Type => OBDType;

        public BranolioTool ToBranolioTool()
        {
            return new BranolioTool { Model = this.Type, Serial = this.Serial };
        }
    }
}
