/*
 * A Newtonsoft.Json converter that writes a DeviceType through ToServerString and reads it back
 * with DeviceType.FromServerString.
 */
using System;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Serial.Connections;
using Newtonsoft.Json;

namespace VALLATIA.Portable.POD
{
    public sealed class DeviceTypeJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, Object? value, JsonSerializer serializer) => WriteJson(writer, value);

        private static void WriteJson(JsonWriter writer, Object? value)
        {
            // The nullable cast matches only boxed DeviceType values; for anything else, null
            // included, nothing is written.
            var cast = value as DeviceType?;
            if (cast != null)
            {
                writer.WriteValue(cast.Value.ToServerString());
            }
        }

        public override Object? ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer) => ReadJson(reader);

        private static Object? ReadJson(JsonReader reader)
        {
            return DeviceType.FromServerString(reader.ReadAsString());
        }

        public override Boolean CanConvert(Type objectType) => true;
    }
}
