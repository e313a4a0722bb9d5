// Stand-in for MiniJSON, the JSON reader and writer script that Unity projects carried (the game's saved data and JsonManager use it).
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// JSON text to and from Hashtable (objects), ArrayList (arrays), double (numbers), string,
/// bool and null. An integer too large for a double to hold exactly (a tick count) decodes as a
/// long. JsonDecode returns null for text that is not valid JSON.
/// </summary>
public static class MiniJSON
{
    public static object JsonDecode(string json)
    {
        if (json == null)
            return null;
        int index = 0;
        bool success = true;
        object value = ParseValue(json, ref index, ref success);
        SkipWhitespace(json, ref index);
        // Text left after the value makes the whole decode null here; the public MiniJSON returns
        // the first value and ignores what follows.
        if (!success || index != json.Length)
            return null;
        return value;
    }

    public static string JsonEncode(object json)
    {
        StringBuilder builder = new StringBuilder();
        SerializeValue(json, builder);
        return builder.ToString();
    }

    private static void SkipWhitespace(string json, ref int index)
    {
        // Skips any char.IsWhiteSpace character and a byte-order mark, where the public MiniJSON
        // skips only space, tab, carriage return and line feed.
        while (index < json.Length && (char.IsWhiteSpace(json[index]) || json[index] == '\uFEFF'))
            index++;
    }

    private static object ParseValue(string json, ref int index, ref bool success)
    {
        SkipWhitespace(json, ref index);
        if (index >= json.Length)
        {
            success = false;
            return null;
        }
        char c = json[index];
        if (c == '{')
            return ParseObject(json, ref index, ref success);
        if (c == '[')
            return ParseArray(json, ref index, ref success);
        if (c == '"')
            return ParseString(json, ref index, ref success);
        if (c == '-' || (c >= '0' && c <= '9'))
            return ParseNumber(json, ref index, ref success);
        if (string.CompareOrdinal(json, index, "true", 0, 4) == 0)
        {
            index += 4;
            return true;
        }
        if (string.CompareOrdinal(json, index, "false", 0, 5) == 0)
        {
            index += 5;
            return false;
        }
        if (string.CompareOrdinal(json, index, "null", 0, 4) == 0)
        {
            index += 4;
            return null;
        }
        success = false;
        return null;
    }

    private static Hashtable ParseObject(string json, ref int index, ref bool success)
    {
        Hashtable table = new Hashtable();
        index++;
        SkipWhitespace(json, ref index);
        if (index < json.Length && json[index] == '}')
        {
            index++;
            return table;
        }
        while (success)
        {
            SkipWhitespace(json, ref index);
            if (index >= json.Length || json[index] != '"')
                break;
            string key = ParseString(json, ref index, ref success);
            SkipWhitespace(json, ref index);
            if (!success || index >= json.Length || json[index] != ':')
                break;
            index++;
            object value = ParseValue(json, ref index, ref success);
            if (!success)
                break;
            table[key] = value;
            SkipWhitespace(json, ref index);
            if (index < json.Length && json[index] == ',')
            {
                index++;
                continue;
            }
            if (index < json.Length && json[index] == '}')
            {
                index++;
                return table;
            }
            break;
        }
        success = false;
        return null;
    }

    private static ArrayList ParseArray(string json, ref int index, ref bool success)
    {
        ArrayList array = new ArrayList();
        index++;
        SkipWhitespace(json, ref index);
        if (index < json.Length && json[index] == ']')
        {
            index++;
            return array;
        }
        while (success)
        {
            object value = ParseValue(json, ref index, ref success);
            if (!success)
                break;
            array.Add(value);
            SkipWhitespace(json, ref index);
            if (index < json.Length && json[index] == ',')
            {
                index++;
                continue;
            }
            if (index < json.Length && json[index] == ']')
            {
                index++;
                return array;
            }
            break;
        }
        success = false;
        return null;
    }

    private static string ParseString(string json, ref int index, ref bool success)
    {
        StringBuilder builder = new StringBuilder();
        index++;
        while (index < json.Length)
        {
            char c = json[index++];
            if (c == '"')
                return builder.ToString();
            if (c != '\\')
            {
                builder.Append(c);
                continue;
            }
            if (index >= json.Length)
                break;
            c = json[index++];
            switch (c)
            {
                case 'b': builder.Append('\b'); break;
                case 'f': builder.Append('\f'); break;
                case 'n': builder.Append('\n'); break;
                case 'r': builder.Append('\r'); break;
                case 't': builder.Append('\t'); break;
                case 'u':
                    int code;
                    if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                    {
                        success = false;
                        return null;
                    }
                    builder.Append((char)code);
                    index += 4;
                    break;
                default: builder.Append(c); break;
            }
        }
        success = false;
        return null;
    }

    private static object ParseNumber(string json, ref int index, ref bool success)
    {
        int start = index;
        bool integral = true;
        while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
        {
            if ("+.eE".IndexOf(json[index]) >= 0)
                integral = false;
            index++;
        }
        string text = json.Substring(start, index - start);
        long integer;
        if (integral && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
        {
            if (integer > (1L << 53) || integer < -(1L << 53))
                return integer;
            return (double)integer;
        }
        double number;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            return number;
        success = false;
        return null;
    }

    private static void SerializeValue(object value, StringBuilder builder)
    {
        if (value == null)
        {
            builder.Append("null");
        }
        else if (value is string || value is char)
        {
            SerializeString(value.ToString(), builder);
        }
        else if (value is bool)
        {
            builder.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                if (!first)
                    builder.Append(',');
                SerializeString(entry.Key.ToString(), builder);
                builder.Append(':');
                SerializeValue(entry.Value, builder);
                first = false;
            }
            builder.Append('}');
        }
        else if (value is IList)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in (IList)value)
            {
                if (!first)
                    builder.Append(',');
                SerializeValue(item, builder);
                first = false;
            }
            builder.Append(']');
        }
        else if (value is double || value is float || value is decimal)
        {
            builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
        }
        else if (value is Enum)
        {
            builder.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
        }
        else if (value is IConvertible)
        {
            builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else
        {
            SerializeString(value.ToString(), builder);
        }
    }

    private static void SerializeString(string text, StringBuilder builder)
    {
        builder.Append('"');
        foreach (char c in text)
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                default:
                    if (c < ' ')
                        builder.Append("\\u").Append(((int)c).ToString("x4"));
                    else
                        builder.Append(c);
                    break;
            }
        }
        builder.Append('"');
    }
}
