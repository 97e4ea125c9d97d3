// Stand-in for Polenter.Serialization (SharpSerializer), which no package registry serves: the
// members the SDK calls, handed on to .NET's System.Text.Json. The stream holds the object's type
// name on the first line and its JSON after it (read back up to the JSON's end, as SharpSerializer reads
// only its own structure from a file written over a longer one); a value held as object (a list item, a
// member) is written with its type name too, so it reads back as the class written; members marked
// ExcludeFromSerialization are left out.
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Polenter.Serialization
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ExcludeFromSerializationAttribute : Attribute
    {
    }

    /// <summary>A value held as object: {"type": its type name, "value": its JSON}.</summary>
    internal sealed class TypedObjectConverter : JsonConverter<object>
    {
        public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            reader.Read();
            reader.Read();
            Type type = Type.GetType(reader.GetString(), true);
            reader.Read();
            reader.Read();
            object value = JsonSerializer.Deserialize(ref reader, type, options);
            reader.Read();
            return value;
        }

        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("type", value.GetType().AssemblyQualifiedName);
            writer.WritePropertyName("value");
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
            writer.WriteEndObject();
        }
    }

    public class SharpSerializer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new TypedObjectConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { LeaveOutExcluded } }
        };

        public SharpSerializer(bool binarySerialization)
        {
        }

        private static void LeaveOutExcluded(JsonTypeInfo info)
        {
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var provider = info.Properties[i].AttributeProvider;
                if (provider != null && provider.IsDefined(typeof(ExcludeFromSerializationAttribute), true))
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }

        public void Serialize(object data, Stream stream)
        {
            var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true);
            writer.WriteLine(data.GetType().AssemblyQualifiedName);
            writer.Write(JsonSerializer.Serialize(data, data.GetType(), Options));
            writer.Flush();
        }

        public object Deserialize(Stream stream)
        {
            var reader = new StreamReader(stream, Encoding.UTF8, false, 4096, true);
            Type type = Type.GetType(reader.ReadLine(), true);
            var json = new Utf8JsonReader(Encoding.UTF8.GetBytes(reader.ReadToEnd()));
            return JsonSerializer.Deserialize(ref json, type, Options);
        }
    }
}
