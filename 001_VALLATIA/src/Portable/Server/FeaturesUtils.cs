using System.Collections.Generic;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Tool;

namespace VALLATIA.Portable.Server
{
    public static class FeaturesUtils
    {
        /// <summary>
        /// The features the user's account enables on the tool (and accessory, with its serial),
        /// e.g. "PRECODING"; the server refuses a tool that is unknown or not the user's.
        /// </summary>
        public static AsyncFlow<FeaturesData> GetFeaturesDataAsync(this IServerUtils utils, IToolInfo tool, string accessorySerial = null) =>
            utils.PostJSONRoundtripAsync("crack_service", utils.CreateJSONMessage("features", accessorySerial, tool))
                .Select(json => json.FromJToken<FeaturesData>());

        public sealed class FeaturesData
        {
            public List<string> Features { get; set; } = new List<string>();
        }
    }
}
