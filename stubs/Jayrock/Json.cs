// Stand-in for Jayrock.Json, which no package registry serves: only the members that
// 001_Actualizador and 003_OrgMelrotorMisaToACenter call, handing the parsing and writing to
// Newtonsoft.Json. Numbers keep the digits as sent; booleans are bool; nested objects and arrays
// are JsonObject and JsonArray.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NJ = Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jayrock.Json
{
    public abstract class JsonReader
    {
        internal abstract NJ.JsonReader Inner { get; }

        public bool Read()
        {
            return Inner.Read();
        }
    }

    public class JsonTextReader : JsonReader
    {
        private readonly NJ.JsonTextReader inner;

        public JsonTextReader(TextReader reader)
        {
            inner = new NJ.JsonTextReader(reader) { DateParseHandling = NJ.DateParseHandling.None, FloatParseHandling = NJ.FloatParseHandling.Decimal };
        }

        internal override NJ.JsonReader Inner { get { return inner; } }
    }

    public struct JsonMember
    {
        public string Name;
        public object Value;
    }

    /// <summary>
    /// Jayrock's JsonNumber is a struct with numeric conversions. Here it is a class that only
    /// keeps the number's text and gives it back from ToString.
    /// </summary>
    public class JsonNumber
    {
        private readonly string text;

        internal JsonNumber(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class JsonObject : IEnumerable<JsonMember>
    {
        private readonly List<JsonMember> members = new List<JsonMember>();

        public void Import(JsonReader reader)
        {
            members.AddRange(((JsonObject)Convert(JToken.ReadFrom(reader.Inner))).members);
        }

        public bool Contains(string name)
        {
            return members.Exists(m => m.Name == name);
        }

        public object this[string name]
        {
            get { return members.Find(m => m.Name == name).Value; }
        }

        public IEnumerator<JsonMember> GetEnumerator()
        {
            return members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return Compact(this);
        }

        internal static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JProperty p in ((JObject)token).Properties())
                        obj.members.Add(new JsonMember { Name = p.Name, Value = Convert(p.Value) });
                    return obj;
                case JTokenType.Array:
                    JsonArray array = new JsonArray();
                    foreach (JToken item in (JArray)token)
                        array.items.Add(Convert(item));
                    return array;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new JsonNumber(((JValue)token).ToString(System.Globalization.CultureInfo.InvariantCulture));
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return (string)token;
            }
        }

        internal static string Compact(object value)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value is JsonObject)
            {
                sb.Append('{');
                bool first = true;
                foreach (JsonMember m in (JsonObject)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    sb.Append(NJ.JsonConvert.ToString(m.Name)).Append(':');
                    Write(sb, m.Value);
                }
                sb.Append('}');
            }
            else if (value is JsonArray)
            {
                sb.Append('[');
                for (int i = 0; i < ((JsonArray)value).Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    Write(sb, ((JsonArray)value)[i]);
                }
                sb.Append(']');
            }
            else if (value is JsonNumber)
                sb.Append(value.ToString());
            else
                sb.Append(NJ.JsonConvert.SerializeObject(value));
        }
    }

    public class JsonArray
    {
        internal readonly List<object> items = new List<object>();

        public int Count { get { return items.Count; } }

        public object this[int index] { get { return items[index]; } }

        public override string ToString()
        {
            return JsonObject.Compact(this);
        }
    }
}

namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        public static void Export(object value, System.Text.StringBuilder sb)
        {
            sb.Append(Newtonsoft.Json.JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.None));
        }
    }
}
