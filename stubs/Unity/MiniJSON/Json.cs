// Stand-in for the MiniJSON library (MiniJSON.Json): the parsing is handed to System.Text.Json.
// Deserialize gives Dictionary<string,object>, List<object>, string, bool, null, a whole number as
// int (long past int's range), any other number as double; invalid JSON gives null.
// Serialize writes dictionaries, lists, strings, numbers, bools, null, enums by name and anything
// else by ToString().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return Convert(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dic[p.Name] = Convert(p.Value);
                    }
                    return dic;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    // A whole number that fits in int comes back as int here, unlike MiniJSON,
                    // which gives every number without a decimal point as long; code that unboxes
                    // such a value with (long) works there and throws InvalidCastException here.
                    if (e.TryGetInt32(out int i))
                    {
                        return i;
                    }
                    if (e.TryGetInt64(out long l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(writer, obj);
                }
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null:
                    w.WriteNullValue();
                    break;
                case string s:
                    w.WriteStringValue(s);
                    break;
                case bool b:
                    w.WriteBooleanValue(b);
                    break;
                case char c:
                    w.WriteStringValue(c.ToString());
                    break;
                case Enum e:
                    w.WriteStringValue(e.ToString());
                    break;
                case IDictionary dic:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dic)
                    {
                        w.WritePropertyName(entry.Key.ToString());
                        Write(w, entry.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IList list:
                    w.WriteStartArray();
                    foreach (object item in list)
                    {
                        Write(w, item);
                    }
                    w.WriteEndArray();
                    break;
                case float f:
                    w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case double d:
                    w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case sbyte _:
                case byte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                case ulong _:
                case decimal _:
                    w.WriteRawValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    w.WriteStringValue(value.ToString());
                    break;
            }
        }
    }
}
