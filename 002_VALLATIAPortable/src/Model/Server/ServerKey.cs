using Newtonsoft.Json;

namespace VALLATIA.Portable.Model.Server
{
    /// <summary>
    /// A key as the server reads it: its type and its data in hexadecimal.
    /// </summary>
    public sealed class ServerKey
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }

        public static ServerKey ToServerKey(Key.Key key) => key == null ? null : new ServerKey
        {
            Type = key.H1.KeyType.ToString(),
            Data = System.BitConverter.ToString(key.H1.Payload).Replace("-", string.Empty)
        };
    }
}
