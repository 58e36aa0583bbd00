// Stand-in for the MiniJSON helper: JSON objects decode to Hashtable, arrays to ArrayList, strings to
// string, numbers to double; JsonEncode writes one line. The parsing and writing are System.Text.Json's.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON
{
    /// <summary>The decoded value, or null when json is not valid JSON.</summary>
    public static object JsonDecode(string json)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return Convert(doc.RootElement);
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
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                return list;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    public static string JsonEncode(object json)
    {
        MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            Write(writer, json);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    static void Write(Utf8JsonWriter w, object value)
    {
        if (value == null) w.WriteNullValue();
        else if (value is string) w.WriteStringValue((string)value);
        else if (value is bool) w.WriteBooleanValue((bool)value);
        else if (value is IDictionary)
        {
            w.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                w.WritePropertyName(entry.Key.ToString());
                Write(w, entry.Value);
            }
            w.WriteEndObject();
        }
        else if (value is IEnumerable)
        {
            w.WriteStartArray();
            foreach (object item in (IEnumerable)value) Write(w, item);
            w.WriteEndArray();
        }
        else w.WriteNumberValue(System.Convert.ToDouble(value));
    }
}
