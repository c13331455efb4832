// Stand-in for the MiniJSON script: JSON text to and from plain objects, handed on to Newtonsoft.Json.
// Objects read as Dictionary<string, object>, arrays as List<object>, integers as long, reals as
// double; text that is not JSON reads as null. Writing takes dictionaries (keys as text), lists,
// strings, numbers, bools and null; anything else is written as its ToString() text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                    return FromToken(JToken.ReadFrom(reader));
            }
            catch (JsonException) { return null; }
        }

        public static string Serialize(object obj) { return ToToken(obj).ToString(Formatting.None); }

        static object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => FromToken(p.Value));
                case JTokenType.Array: return token.Select(FromToken).ToList();
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    return v is BigInteger big ? (big >= long.MinValue && big <= long.MaxValue ? (object)(long)big : (double)big) : Convert.ToInt64(v);
                case JTokenType.Float: return Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Null: case JTokenType.Undefined: return null;
                default: return ((JValue)token).Value;
            }
        }

        static JToken ToToken(object obj)
        {
            switch (obj)
            {
                case null: return JValue.CreateNull();
                case string s: return new JValue(s);
                case bool b: return new JValue(b);
                case char c: return new JValue(c.ToString());
                case IDictionary dict:
                    var o = new JObject();
                    foreach (DictionaryEntry e in dict) o[e.Key.ToString()] = ToToken(e.Value);
                    return o;
                case IEnumerable list: return new JArray(list.Cast<object>().Select(ToToken));
                case float f: return new JValue(f);
                case double d: return new JValue(d);
                case decimal m: return new JValue(m);
                case ulong u: return new JValue(u);
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
                    return new JValue(Convert.ToInt64(obj));
                default: return new JValue(obj.ToString());
            }
        }
    }
}
