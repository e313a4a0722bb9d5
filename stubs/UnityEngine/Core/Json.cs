// Stand-in for Unity's asset deserialization: a small JSON reader that fills fields by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	static class Json
	{
		internal static object Parse(string s)
		{
			int i = 0;
			return Value(s, ref i);
		}

		static void Ws(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		static object Value(string s, ref int i)
		{
			Ws(s, ref i);
			char c = s[i];
			if (c == '{')
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				i++; Ws(s, ref i);
				if (s[i] == '}') { i++; return d; }
				while (true)
				{
					Ws(s, ref i);
					string k = Str(s, ref i);
					Ws(s, ref i); i++;
					d[k] = Value(s, ref i);
					Ws(s, ref i);
					if (s[i++] == '}') return d;
				}
			}
			if (c == '[')
			{
				List<object> l = new List<object>();
				i++; Ws(s, ref i);
				if (s[i] == ']') { i++; return l; }
				while (true)
				{
					l.Add(Value(s, ref i));
					Ws(s, ref i);
					if (s[i++] == ']') return l;
				}
			}
			if (c == '"') return Str(s, ref i);
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			string w = s.Substring(start, i - start);
			if (w == "true") return true;
			if (w == "false") return false;
			if (w == "null") return null;
			return double.Parse(w, CultureInfo.InvariantCulture);
		}

		static string Str(string s, ref int i)
		{
			StringBuilder b = new StringBuilder();
			i++;
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { b.Append(c); continue; }
				c = s[i++];
				switch (c)
				{
					case 'n': b.Append('\n'); break;
					case 't': b.Append('\t'); break;
					case 'r': b.Append('\r'); break;
					case 'b': b.Append('\b'); break;
					case 'f': b.Append('\f'); break;
					case 'u': b.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
					default: b.Append(c); break;
				}
			}
			i++;
			return b.ToString();
		}

		internal static void Fill(object target, object json)
		{
			Dictionary<string, object> d = json as Dictionary<string, object>;
			if (d == null) return;
			for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v;
					if (d.TryGetValue(f.Name, out v)) f.SetValue(target, To(v, f.FieldType));
				}
		}

		static object To(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return Convert.ToString(v, CultureInfo.InvariantCulture);
			if (t.IsEnum) return v is string ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, Convert.ToInt64(v));
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return v is string ? Resources.Load((string)v, t) : null;
			List<object> l = v as List<object>;
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), l.Count);
				for (int i = 0; i < l.Count; i++) a.SetValue(To(l[i], t.GetElementType()), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in l) r.Add(To(e, t.GetGenericArguments()[0]));
				return r;
			}
			object o = Activator.CreateInstance(t, true);
			Fill(o, v);
			return o;
		}
	}
}
