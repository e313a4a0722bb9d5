// Stand-ins' own helper (no outside code): the one JSON reader/writer of the stand-ins; numbers keep their text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal static class StandInJson
{
	internal sealed class Number
	{
		public readonly string Text;
		public Number(string text) { Text = text; }
		public override string ToString() { return Text; }
	}

	public static object Parse(string s)
	{
		int i = 0;
		object v = Value(s, ref i);
		Skip(s, ref i);
		if (i != s.Length)
			throw new FormatException("JSON: unexpected text at " + i);
		return v;
	}

	static void Skip(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
			i++;
	}

	static char Peek(string s, int i)
	{
		if (i >= s.Length)
			throw new FormatException("JSON: unexpected end");
		return s[i];
	}

	static void Expect(string s, ref int i, char c)
	{
		Skip(s, ref i);
		if (Peek(s, i) != c)
			throw new FormatException("JSON: expected '" + c + "' at " + i);
		i++;
	}

	static object Value(string s, ref int i)
	{
		Skip(s, ref i);
		char c = Peek(s, i);
		if (c == '{')
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			i++;
			Skip(s, ref i);
			if (Peek(s, i) == '}') { i++; return d; }
			while (true)
			{
				Skip(s, ref i);
				string key = Str(s, ref i);
				Expect(s, ref i, ':');
				d[key] = Value(s, ref i);
				Skip(s, ref i);
				if (Peek(s, i) == ',') { i++; continue; }
				Expect(s, ref i, '}');
				return d;
			}
		}
		if (c == '[')
		{
			List<object> l = new List<object>();
			i++;
			Skip(s, ref i);
			if (Peek(s, i) == ']') { i++; return l; }
			while (true)
			{
				l.Add(Value(s, ref i));
				Skip(s, ref i);
				if (Peek(s, i) == ',') { i++; continue; }
				Expect(s, ref i, ']');
				return l;
			}
		}
		if (c == '"')
			return Str(s, ref i);
		foreach (string word in new[] { "true", "false", "null" })
		{
			if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0)
			{
				i += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		}
		int start = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
			i++;
		if (start == i)
			throw new FormatException("JSON: unexpected '" + c + "' at " + i);
		return new Number(s.Substring(start, i - start));
	}

	static string Str(string s, ref int i)
	{
		Expect(s, ref i, '"');
		StringBuilder sb = new StringBuilder();
		while (true)
		{
			char c = Peek(s, i++);
			if (c == '"')
				return sb.ToString();
			if (c != '\\') { sb.Append(c); continue; }
			c = Peek(s, i++);
			switch (c)
			{
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
					i += 4;
					break;
				default: sb.Append(c); break;
			}
		}
	}

	public static string Write(object v)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, v);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object v)
	{
		if (v == null) { sb.Append("null"); return; }
		if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
		if (v is Number) { sb.Append(((Number)v).Text); return; }
		string str = v as string;
		if (str != null) { Quote(sb, str); return; }
		IDictionary<string, object> d = v as IDictionary<string, object>;
		if (d != null)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, object> kv in d)
			{
				if (!first) sb.Append(',');
				first = false;
				Quote(sb, kv.Key);
				sb.Append(':');
				Write(sb, kv.Value);
			}
			sb.Append('}');
			return;
		}
		System.Collections.IEnumerable list = v as System.Collections.IEnumerable;
		if (list != null)
		{
			sb.Append('[');
			bool first = true;
			foreach (object o in list)
			{
				if (!first) sb.Append(',');
				first = false;
				Write(sb, o);
			}
			sb.Append(']');
			return;
		}
		sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
	}

	static void Quote(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			if (c == '"' || c == '\\') sb.Append('\\').Append(c);
			else if (c == '\n') sb.Append("\\n");
			else if (c == '\r') sb.Append("\\r");
			else if (c == '\t') sb.Append("\\t");
			else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		sb.Append('"');
	}
}
