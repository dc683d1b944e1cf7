// Stand-in for the LitJson library, written from the game's calls; parsing and writing are handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace LitJson
{
    // A dynamic JSON value: object (keys kept in insertion order), array, string, int, long, double, bool.
    // JSON null is represented by a C# null reference, as in LitJson.
    public class JsonData : IList, IDictionary
    {
        JsonType type;
        string stringValue;
        long longValue;      // JsonType.Int and JsonType.Long
        double doubleValue;
        bool boolValue;
        List<JsonData> array;
        OrderedDictionary<string, JsonData> obj;

        public JsonData() { }

        internal JsonData(bool value) { type = JsonType.Boolean; boolValue = value; }
        internal JsonData(long value, JsonType numberType) { type = numberType; longValue = value; }

        /// <summary>
        /// LitJson also converts bool and long to JsonData implicitly, and converts JsonData
        /// explicitly back to bool, double, int, long and string. Here bool and long go only
        /// through the internal constructors, and there is no conversion back at all.
        /// </summary>
        public static implicit operator JsonData(int value) => new JsonData(value, JsonType.Int);
        public static implicit operator JsonData(double value) => new JsonData { type = JsonType.Double, doubleValue = value };
        public static implicit operator JsonData(string value) => new JsonData { type = JsonType.String, stringValue = value };

        // ---- members the game calls ----

        public int Count => EnsureCollection().Count;

        public ICollection<string> Keys => EnsureDictionary().Keys;

        // Missing key throws KeyNotFoundException, as LitJson does.
        public JsonData this[string key]
        {
            get => EnsureDictionary()[key];
            set => EnsureDictionary()[key] = value;
        }

        /// <summary>
        /// Getter only. LitJson's JsonData also sets an element through this indexer, but here a
        /// write by index is possible only through the IList indexer below.
        /// </summary>
        public JsonData this[int index]
        {
            get
            {
                EnsureCollection();
                return type == JsonType.Array ? array[index] : obj.GetAt(index).Value;
            }
        }

        public int Add(object value)
        {
            EnsureList().Add(Wrap(value));
            return array.Count - 1;
        }

        public void Clear()
        {
            if (type == JsonType.Object) obj.Clear();
            else if (type == JsonType.Array) array.Clear();
        }

        public JsonType GetJsonType() => type;

        public void SetJsonType(JsonType newType)
        {
            if (type == newType) return;
            array = null; obj = null; stringValue = null; longValue = 0; doubleValue = 0; boolValue = false;
            if (newType == JsonType.Array) array = new List<JsonData>();
            else if (newType == JsonType.Object) obj = new OrderedDictionary<string, JsonData>();
            type = newType;
        }

        public string ToJson()
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw)
            {
                Formatting = Formatting.None,
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
                Culture = CultureInfo.InvariantCulture,
            })
                Write(writer, this);
            return sw.ToString();
        }

        // String: the raw string; numbers: invariant text; bool: "True"/"False" (as LitJson); object/array: JSON.
        public override string ToString()
        {
            switch (type)
            {
                case JsonType.String: return stringValue;
                case JsonType.Int:
                case JsonType.Long: return longValue.ToString(CultureInfo.InvariantCulture);
                case JsonType.Double: return doubleValue.ToString(CultureInfo.InvariantCulture);
                case JsonType.Boolean: return boolValue.ToString();
                case JsonType.Object:
                case JsonType.Array: return ToJson();
                default: return "Uninitialized JsonData";
            }
        }

        // ---- internals ----

        ICollection EnsureCollection()
        {
            if (type == JsonType.Array) return array;
            if (type == JsonType.Object) return obj;
            throw new InvalidOperationException("The JsonData instance has to be initialized first");
        }

        OrderedDictionary<string, JsonData> EnsureDictionary()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Object);
            if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return obj;
        }

        List<JsonData> EnsureList()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Array);
            if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
            return array;
        }

        static JsonData Wrap(object value)
        {
            switch (value)
            {
                case null: return null;
                case JsonData d: return d;
                case bool b: return new JsonData(b);
                case int i: return i;
                case long l: return new JsonData(l, JsonType.Long);
                case double d: return d;
                case float f: return (double)f;
                case string s: return s;
                case short or ushort or byte or sbyte: return Convert.ToInt32(value);
                case uint u: return new JsonData(u, JsonType.Long);
                default: throw new ArgumentException("Unable to wrap " + value.GetType() + " with JsonData");
            }
        }

        static void Write(JsonWriter writer, JsonData data)
        {
            if (data == null) { writer.WriteNull(); return; }
            switch (data.type)
            {
                case JsonType.Object:
                    writer.WriteStartObject();
                    foreach (var entry in data.obj)
                    {
                        writer.WritePropertyName(entry.Key);
                        Write(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case JsonType.Array:
                    writer.WriteStartArray();
                    foreach (var item in data.array) Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case JsonType.String: writer.WriteValue(data.stringValue); break;
                case JsonType.Int:
                case JsonType.Long: writer.WriteValue(data.longValue); break;
                case JsonType.Double: writer.WriteValue(data.doubleValue); break;
                case JsonType.Boolean: writer.WriteValue(data.boolValue); break;
                default: writer.WriteNull(); break;
            }
        }

        // ---- IDictionary / IList, used by the game through casts such as `IDictionary d = jd;` ----

        IEnumerator IEnumerable.GetEnumerator() => EnsureCollection().GetEnumerator();
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        void ICollection.CopyTo(Array dest, int index) => EnsureCollection().CopyTo(dest, index);

        object IDictionary.this[object key]
        {
            get => key is string s && EnsureDictionary().TryGetValue(s, out var v) ? v : null;
            set
            {
                if (key is not string s) throw new ArgumentException("The key has to be a string");
                this[s] = Wrap(value);
            }
        }
        ICollection IDictionary.Keys => ((IDictionary)EnsureDictionary()).Keys;
        ICollection IDictionary.Values => ((IDictionary)EnsureDictionary()).Values;
        bool IDictionary.IsFixedSize => false;
        bool IDictionary.IsReadOnly => false;
        void IDictionary.Add(object key, object value)
        {
            if (key is not string s) throw new ArgumentException("The key has to be a string");
            EnsureDictionary().Add(s, Wrap(value));
        }
        bool IDictionary.Contains(object key) => key is string s && EnsureDictionary().ContainsKey(s);
        IDictionaryEnumerator IDictionary.GetEnumerator() => ((IDictionary)EnsureDictionary()).GetEnumerator();
        void IDictionary.Remove(object key)
        {
            if (key is string s) EnsureDictionary().Remove(s);
        }

        object IList.this[int index]
        {
            get => this[index];
            set
            {
                EnsureCollection();
                if (type == JsonType.Array) array[index] = Wrap(value);
                else obj.SetAt(index, Wrap(value));
            }
        }
        bool IList.IsFixedSize => false;
        bool IList.IsReadOnly => false;
        bool IList.Contains(object value) => value is JsonData d && EnsureList().Contains(d);
        int IList.IndexOf(object value) => value is JsonData d ? EnsureList().IndexOf(d) : -1;
        void IList.Insert(int index, object value) => EnsureList().Insert(index, Wrap(value));
        void IList.Remove(object value)
        {
            if (value is JsonData d) EnsureList().Remove(d);
        }
        void IList.RemoveAt(int index) => EnsureList().RemoveAt(index);
    }
}
