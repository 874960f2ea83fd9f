using System;
using Newtonsoft.Json;

namespace Autodesk.Gateway.Client.Entities.Generic
{
    /// <summary>
    /// A resource identifier such as "urn:adsk.wipprod:fs.folder:co.abc"; two URNs are equal when
    /// their text is.
    /// </summary>
    [JsonConverter(typeof(UrnJsonConverter))]
    public sealed class Urn : IEquatable<Urn>
    {
        private readonly string _value;

        private Urn(string value)
        {
            _value = value;
        }

        public static Urn FromString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("A URN needs a value.", nameof(value));
            }

            return new Urn(value);
        }

        public bool Equals(Urn other) => other != null && string.Equals(_value, other._value, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as Urn);

        public override int GetHashCode() => _value.GetHashCode();

        public override string ToString() => _value;
    }

    internal class UrnJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Urn);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = reader.Value as string;
            return string.IsNullOrEmpty(value) ? null : Urn.FromString(value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(value?.ToString());
    }
}
