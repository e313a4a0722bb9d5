using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Builder helpers: objects made inactive until the scene is filled, as Unity deserializes a scene
// whole before the first Awake; blank objects for the serialized fields the scene left unset here.
public static class SceneKit
{
	static readonly Assembly s_game = typeof(GUIStartScene).Assembly;

	// A new root, inactive until Activate.
	public static GameObject Root(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}

	public static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	// A button whose UIButton.onClick runs target.method, as the scene's EventDelegate did.
	public static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = Child(parent, name, typeof(UISprite), typeof(UIButton));
		go.GetComponent<UISprite>().spriteName = name;
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	public static GameObject Button(GameObject parent, string name, EventDelegate.Callback call)
	{
		GameObject go = Child(parent, name, typeof(UISprite), typeof(UIButton));
		go.GetComponent<UISprite>().spriteName = name;
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(call));
		return go;
	}

	// Fills the tree's null GameObject/Component fields, then wakes it.
	public static GameObject Activate(GameObject root, params string[] keepNull)
	{
		Fill(root, keepNull);
		root.SetActive(true);
		return root;
	}

	// Public and [SerializeField] fields of the game's own components left null get a blank child
	// object named after the field; a game component made so starts inactive, as panels do.
	// Null arrays and lists become empty, as Unity never deserializes them as null.
	public static void Fill(GameObject root, params string[] keepNull)
	{
		Queue<KeyValuePair<MonoBehaviour, int>> queue = new Queue<KeyValuePair<MonoBehaviour, int>>();
		foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
			queue.Enqueue(new KeyValuePair<MonoBehaviour, int>(mb, 0));
		while (queue.Count > 0)
		{
			KeyValuePair<MonoBehaviour, int> item = queue.Dequeue();
			MonoBehaviour mb = item.Key;
			if (mb.GetType().Assembly != s_game || item.Value > 3) continue;
			foreach (FieldInfo f in SerializedFields(mb.GetType()))
			{
				Type type = f.FieldType;
				if (Array.IndexOf(keepNull, f.Name) >= 0) continue;
				if (type.IsArray && f.GetValue(mb) == null) { f.SetValue(mb, Array.CreateInstance(type.GetElementType(), 0)); continue; }
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(mb) == null) { f.SetValue(mb, Activator.CreateInstance(type)); continue; }
				bool isObject = type == typeof(GameObject);
				if (!isObject && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || IsSingleton(type))) continue;
				UnityEngine.Object value = f.GetValue(mb) as UnityEngine.Object;
				if (value != null) continue;
				string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
				GameObject go = Child(mb.gameObject, name);
				if (isObject) { f.SetValue(mb, go); continue; }
				Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				f.SetValue(mb, c);
				MonoBehaviour added = c as MonoBehaviour;
				if (added != null && type.Assembly == s_game)
				{
					go.SetActive(false);
					queue.Enqueue(new KeyValuePair<MonoBehaviour, int>(added, item.Value + 1));
				}
			}
		}
	}

	// Singletons are placed by the builders or create themselves, never blank objects.
	static bool IsSingleton(Type type)
	{
		for (Type t = type; t != null; t = t.BaseType)
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(XCSingleton<>)) return true;
		return false;
	}

	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (Type t = type; t != null && t.Assembly == s_game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
					yield return f;
	}
}
