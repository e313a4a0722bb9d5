// Stand-in for Unity's Instantiate copy: clones a hierarchy and its serialized fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Assembly s_stubs = typeof(Object).Assembly;
		static readonly Type[] s_engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static GameObject Clone(GameObject src, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> tree = new List<GameObject>();
			src.Collect(tree);
			bool was = Engine.s_buildingPrefab;
			Engine.s_buildingPrefab = parent != null ? !parent.gameObject.m_inScene : was;
			try
			{
				foreach (GameObject g in tree)
				{
					GameObject c = new GameObject(g.name);
					c.m_activeSelf = g.m_activeSelf;
					c.tag = g.tag;
					c.layer = g.layer;
					map[g] = c;
					map[g.transform] = c.transform;
					foreach (Component comp in g.m_components)
						if (!(comp is Transform) && !comp.m_destroyed)
						{
							Component n = (Component)Activator.CreateInstance(comp.GetType(), true);
							c.Attach(n);
							map[comp] = n;
						}
				}
			}
			finally { Engine.s_buildingPrefab = was; }
			foreach (KeyValuePair<Object, Object> p in map)
			{
				Transform st = p.Key as Transform;
				if (st != null)
				{
					Transform ct = (Transform)p.Value;
					ct.localPosition = st.localPosition;
					ct.localRotation = st.localRotation;
					ct.localScale = st.localScale;
					if (st.parent != null && map.ContainsKey(st.parent)) ct.SetParentRaw((Transform)map[st.parent]);
				}
				else if (p.Key is Component) CopyFields(p.Key, p.Value, map, 0);
			}
			GameObject root = (GameObject)map[src];
			root.name = src.name + "(Clone)";
			if (parent == null)
			{
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				root.transform.localScale = src.transform.lossyScale;
			}
			else root.transform.SetParentRaw(parent);
			foreach (Object o in map.Values)
			{
				MonoBehaviour mb = o as MonoBehaviour;
				if (mb != null) mb.Activate();
			}
			return root;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			bool comp = src is Component;
			for (Type t = src.GetType(); t != null && Array.IndexOf(s_engineBases, t) < 0 && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool stub = t.Assembly == s_stubs;
					if (!stub && (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !Serialized(f))) continue;
					bool ok;
					object v = Copy(f.GetValue(src), map, depth, out ok);
					if (ok) f.SetValue(dst, v);
				}
			if (comp && src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
		}

		static bool Serialized(FieldInfo f)
		{
			foreach (object a in f.GetCustomAttributes(true)) if (a.GetType().Name == "SerializeField") return true;
			return false;
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type type = v.GetType();
			if (type.IsValueType) return v;
			if (depth > 8) { ok = false; return v; }
			if (type.IsArray)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) { bool k; a.SetValue(Copy(a.GetValue(i), map, depth + 1, out k), i); }
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) { bool k; l.Add(Copy(e, map, depth + 1, out k)); }
				return l;
			}
			bool own = type.Assembly != typeof(object).Assembly && !(v is Delegate) && (type.IsSerializable || type.Assembly == s_stubs);
			if (!own) { ok = false; return v; }
			object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}
}
