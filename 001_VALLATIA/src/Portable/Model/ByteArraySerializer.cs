/*
 * A Newtonsoft.Json converter that writes byte arrays and BluetoothAddress values as
 * colon-separated hex strings, and reads such strings back through FromHexString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Tool;
using Newtonsoft.Json;

namespace VALLATIA.Portable.Model
{
    public sealed class ByteArraySerializer : JsonConverter
    {
        /// <summary>
        /// Each byte becomes two upper-case hex digits joined by colons, so {0x0A, 0xFF} gives
        /// "0A:FF"; null gives null.
        /// </summary>
        public static String Convert(IEnumerable<Byte>? bytes) => bytes == null ? null : String.Join(":", bytes.Select(b => b.ToString("X2")));
        public override Boolean CanConvert(Type objectType) => true;
        public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer) => reader.ReadAsString().FromHexString();
        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer) => WriteJson(writer, value);

        /// <summary>
        /// A BluetoothAddress gives its Value; any other value that is not a byte array gives null,
        /// which is written as JSON null.
        /// </summary>
        private static Byte[]? GetBytes(Object? value) => value is BluetoothAddress b ? b.Value : value as Byte[];

        private static void WriteJson(JsonWriter writer, Object? value)
        {
            var bytes = GetBytes(value);
            if (bytes == null)
            {
                writer.WriteNull();
            }
            else
            {
                var converted = Convert(bytes);
                writer.WriteValue(converted);
            }
        }
    }
}
