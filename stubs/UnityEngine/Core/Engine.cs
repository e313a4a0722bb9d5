// Stand-in for the Unity player loop: object registry, frame loop, destroy queue, scene and prefab builders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static bool s_buildingPrefab;
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<string> s_sceneNames = new List<string>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		internal static string s_pendingScene;
		internal static readonly List<KeyValuePair<AsyncOperation, string>> s_asyncLoads = new List<KeyValuePair<AsyncOperation, string>>();
		internal static string s_persistentDataPath = ".", s_resourcesRoot = ".";
		internal static string s_activeScene = "";
		public static bool QuitRequested;
		public static readonly List<Exception> Errors = new List<Exception>();

		public static void Reset(string persistentDataPath, string resourcesRoot)
		{
			foreach (GameObject g in s_objects)
			{
				g.m_destroyed = true;
				foreach (Component c in g.m_components) c.m_destroyed = true;
			}
			s_objects.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_prefabs.Clear();
			s_asyncLoads.Clear();
			s_pendingScene = null;
			s_activeScene = "";
			Errors.Clear();
			QuitRequested = false;
			s_persistentDataPath = persistentDataPath;
			s_resourcesRoot = resourcesRoot;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			Resources.s_cache.Clear();
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!s_scenes.ContainsKey(name)) s_sceneNames.Add(name);
			s_scenes[name] = build;
		}
		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) { s_prefabBuilders[resourcesPath] = build; }

		internal static GameObject GetPrefab(string path)
		{
			GameObject go;
			if (s_prefabs.TryGetValue(path, out go) && go != null) return go;
			Func<GameObject> build;
			if (!s_prefabBuilders.TryGetValue(path, out build)) return null;
			bool was = s_buildingPrefab;
			s_buildingPrefab = true;
			try { go = build(); }
			finally { s_buildingPrefab = was; }
			if (go != null) go.name = path.Substring(path.LastIndexOf('/') + 1);
			return s_prefabs[path] = go;
		}

		public static IEnumerable<GameObject> AllObjects() { return s_objects.FindAll(g => g.m_inScene && !g.m_destroyed); }
		public static IEnumerable<GameObject> Roots() { return s_objects.FindAll(g => g.m_inScene && !g.m_destroyed && g.transform.parent == null); }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
		public static void RunFrame()
		{
			Time.Advance();
			Input.NextFrame();
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.m_started && mb.m_enableCalled && !mb.m_destroyed) { mb.m_started = true; any = true; Messages.Send(mb, "Start", null); }
				if (!any) break;
			}
			Broadcast("FixedUpdate");
			Broadcast("Update");
			Coroutine.RunPhase(false);
			Broadcast("LateUpdate");
			Coroutine.RunPhase(true);
			s_coroutines.RemoveAll(c => c.m_done);
			EndOfFrame();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject g in s_objects.ToArray())
				foreach (Component c in g.m_components) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null) r.Add(mb); }
			return r;
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && mb.m_enableCalled && !mb.m_destroyed) Messages.Send(mb, message, args.Length > 0 ? args[0] : null);
		}

		internal static void QueueDestroy(Object obj, float when) { s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, when)); }

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
				if (d.Value <= Time.time) { s_destroyQueue.Remove(d); DestroyNow(d.Key); }
			foreach (KeyValuePair<AsyncOperation, string> a in s_asyncLoads.ToArray())
			{
				if (a.Key.m_frame >= Time.frameCount) continue;
				if (!a.Key.allowSceneActivation) continue;
				s_asyncLoads.Remove(a);
				LoadScene(a.Value);
				a.Key.m_isDone = true;
			}
			if (s_pendingScene != null)
			{
				string name = s_pendingScene;
				s_pendingScene = null;
				LoadScene(name);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			Component c = obj as Component;
			if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			obj.OnDestroyNow();
			if (c != null && c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
		}

		public static void LoadScene(string name)
		{
			Action build;
			if (!s_scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
			foreach (GameObject g in Roots()) if (!g.m_keep) DestroyNow(g);
			s_activeScene = name;
			build();
			Broadcast("OnLevelWasLoaded", s_sceneNames.IndexOf(name));
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e);
			Debug.LogException(e);
		}
	}

	static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_cache.TryGetValue(type, out byName)) s_cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] r;
			if (byName.TryGetValue(name, out r)) return r;
			List<MethodInfo> found = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !found.Exists(f => f.GetBaseDefinition() == m.GetBaseDefinition())) found.Add(m);
			return byName[name] = found.ToArray();
		}

		// Calls the method of that name (0 or 1 parameter); true when the component has one.
		internal static bool Send(Component target, string name, object value)
		{
			MethodInfo[] ms = Find(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == (value != null ? 1 : 0)) ?? ms[0];
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && value == null && ps[0].ParameterType.IsValueType) value = Activator.CreateInstance(ps[0].ParameterType);
			try { m.Invoke(target, ps.Length == 0 ? null : new object[] { value }); }
			catch (Exception e) { Engine.Report(e); }
			return true;
		}
	}
}
