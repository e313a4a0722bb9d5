// Stand-in for Unity's asset deserialization: fills an asset's fields by name from parsed JSON (StandInJson).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	static class Json
	{
		internal static void Fill(object target, object json)
		{
			Dictionary<string, object> d = json as Dictionary<string, object>;
			if (d == null) return;
			// Fills every field by name, private ones too; Unity fills only public fields and
			// those marked SerializeField.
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
			if (v is StandInJson.Number) v = v.ToString();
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
			// A serialized class without a parameterless constructor is made without running one; the data fills its fields.
			object o = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
			Fill(o, v);
			return o;
		}
	}
}
