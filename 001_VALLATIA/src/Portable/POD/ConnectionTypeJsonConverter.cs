/*
 * A Newtonsoft.Json converter that writes a ConnectionType as its server string and parses such a
 * string back, using the mapping in DeviceTypeLocalization.
 */
using System;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Serial.Connections;
using Newtonsoft.Json;

namespace VALLATIA.Portable.POD
{
    public sealed class ConnectionTypeJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, Object? value, JsonSerializer serializer) => WriteJson(writer, value);

        private static void WriteJson(JsonWriter writer, Object? value)
        {
            if (value is ConnectionType connectionType)
            {
                writer.WriteValue(connectionType.ToServerString());
            }
        }

        public override Object? ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer) => ReadJson(reader);

        private static Object ReadJson(JsonReader reader)
        {
            // A null or unknown string is not mapped: ConnectionTypeFromServerString throws
            // ArgumentOutOfRangeException for it.
            return reader.ReadAsString()!.ConnectionTypeFromServerString();
        }

        public override Boolean CanConvert(Type objectType) => true;
    }
}
