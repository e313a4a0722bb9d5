// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject: assets from files and host-registered prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs, unlike Unity, whose CreateInstance also calls Awake and
		/// OnEnable on the new object.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_textExt = { ".json", ".txt", ".bytes", ".xml", ".csv" };

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject)) return Engine.GetPrefab(path);
			string key = type.FullName + ":" + path;
			Object o;
			if (s_cache.TryGetValue(key, out o) && o != null) return o;
			o = Create(path, type);
			if (o != null) o.name = path.Substring(path.LastIndexOf('/') + 1);
			return s_cache[key] = o;
		}

		static Object Create(string path, Type type)
		{
			string file = FindFile(path);
			if (type == typeof(Object))
			{
				if (file != null) return new TextAsset(File.ReadAllBytes(file));
				if (Engine.GetPrefab(path) != null) return Engine.GetPrefab(path);
				type = typeof(Texture2D);
			}
			if (type == typeof(TextAsset)) return file == null ? null : new TextAsset(File.ReadAllBytes(file));
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (file == null) return null;
				Object so = ScriptableObject.CreateInstance(type);
				Json.Fill(so, StandInJson.Parse(File.ReadAllText(file)));
				return so;
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			// With no file found, a concrete non-component type still comes back as a blank
			// instance rather than null, unlike Unity, which gives null for a missing path.
			return (Object)Activator.CreateInstance(type, true);
		}

		static string FindFile(string path)
		{
			// The root may list several folders, as a search path, looked in in order.
			foreach (string root in Engine.s_resourcesRoot.Split(Path.PathSeparator))
				foreach (string ext in s_textExt)
				{
					string f = Path.Combine(root, path + ext);
					if (File.Exists(f)) return f;
				}
			return null;
		}

		/// <summary>
		/// Always empty, whatever lies under the path, unlike Unity, which loads every asset of
		/// that type in the folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
	}
}
