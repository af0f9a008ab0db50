/*
 * Reads a JSON array of strings into an ObservableCollection<string>. It supports deserializing
 * only: Write always throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SLDWebBlazor.Shared.Utils
{
    public class ObservableStringCollectionConverter : JsonConverter<ObservableCollection<string>>
    {
        public override ObservableCollection<string> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var collection = new ObservableCollection<string>();

            // Steps past the opening array token so the loop below starts on the first element.
            while(reader.TokenType == JsonTokenType.StartArray) // advance the first token call in this method
            {
                reader.Read();
            }

            // Stops on EndArray and leaves the reader there, as a converter's Read must. For
            // ["a","b"] the result is a, b.
            while (reader.TokenType != JsonTokenType.EndArray)
            {
                // A JSON null element is added as null; a number or other non-string token makes
                // GetString throw.
                collection.Add(reader.GetString());
                reader.Read();
            }

            return collection;
        }

        public override void Write(Utf8JsonWriter writer, ObservableCollection<string> value, JsonSerializerOptions options)
        {
            throw new Exception("Don't use this converter when serializing ObservableCollection<string> objects. JsonSerializer supports it natively. Use this converter only for Deserializing ObservableCollection<string> objects.");
        }
    }
}
