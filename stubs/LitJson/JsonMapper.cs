// Stand-in for the LitJson library, written from the game's calls; parsing and writing are handed on to Newtonsoft.Json.
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace LitJson
{
    /// <summary>
    /// Only the untyped ToObject(string) is here. LitJson's JsonMapper also reads from a reader,
    /// maps to typed objects (ToObject&lt;T&gt;) and writes objects back out (ToJson).
    /// </summary>
    public static class JsonMapper
    {
        // Reads one JSON value. Empty input gives an uninitialized JsonData (JsonType.None),
        // a JSON null gives null, malformed input throws (Newtonsoft's JsonReaderException).
        public static JsonData ToObject(string json)
        {
            using var reader = new JsonTextReader(new StringReader(json))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
            };
            if (!Read(reader))
                return new JsonData();
            return ReadValue(reader);
        }

        static bool Read(JsonTextReader reader)
        {
            while (reader.Read())
                if (reader.TokenType != JsonToken.Comment)
                    return true;
            return false;
        }

        static JsonData ReadValue(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    var data = new JsonData();
                    data.SetJsonType(JsonType.Object);
                    while (Read(reader) && reader.TokenType == JsonToken.PropertyName)
                    {
                        string key = (string)reader.Value;
                        if (!Read(reader))
                            throw new JsonReaderException("Unexpected end of JSON input");
                        data[key] = ReadValue(reader);
                    }
                    if (reader.TokenType != JsonToken.EndObject)
                        throw new JsonReaderException("Unterminated JSON object");
                    return data;
                }
                case JsonToken.StartArray:
                {
                    var data = new JsonData();
                    data.SetJsonType(JsonType.Array);
                    while (Read(reader) && reader.TokenType != JsonToken.EndArray)
                        data.Add(ReadValue(reader));
                    if (reader.TokenType != JsonToken.EndArray)
                        throw new JsonReaderException("Unterminated JSON array");
                    return data;
                }
                case JsonToken.Integer:
                    switch (reader.Value)
                    {
                        case long l when l >= int.MinValue && l <= int.MaxValue: return (int)l;
                        case long l: return new JsonData(l, JsonType.Long);
                        case BigInteger b: return (double)b;
                        default: return new JsonData(System.Convert.ToInt64(reader.Value), JsonType.Long);
                    }
                case JsonToken.Float:
                    return System.Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
                case JsonToken.String:
                    return (string)reader.Value;
                case JsonToken.Boolean:
                    return new JsonData((bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new JsonReaderException("Unexpected JSON token " + reader.TokenType);
            }
        }
    }
}
