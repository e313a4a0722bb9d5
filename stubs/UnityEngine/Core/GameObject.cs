// Stand-in for UnityEngine.GameObject: active state, component list, Find by name/tag, SendMessage by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_keep, m_inScene;
		Transform m_transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_inScene = !Engine.s_buildingPrefab;
			m_transform = new Transform();
			Attach(m_transform);
			Engine.s_objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.parent)
					if (!t.gameObject.m_activeSelf) return false;
				return m_inScene && !m_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf != value) ChangeHierarchy(delegate { m_activeSelf = value; });
		}

		internal void ChangeHierarchy(Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			bool[] was = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (was[i] == now) continue;
				foreach (Component c in tree[i].m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (now) mb.Activate(); else mb.Deactivate(true);
				}
			}
		}

		internal void Collect(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform c in m_transform.m_children) c.gameObject.Collect(list);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) mb.Activate();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Find<T>(false, true, false); }
		public T GetComponentInChildren<T>() { return First(Find<T>(true, false, false)); }
		public T GetComponentInChildren<T>(bool includeInactive) { return First(Find<T>(true, includeInactive, false)); }
		public T[] GetComponentsInChildren<T>() { return Find<T>(true, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Find<T>(true, includeInactive, false); }

		static T First<T>(T[] a) { return a.Length > 0 ? a[0] : default(T); }
		T[] Find<T>(bool children, bool inactive, bool parents)
		{
			List<GameObject> gos = new List<GameObject>();
			if (children) Collect(gos);
			else if (parents) { for (Transform t = m_transform; t != null; t = t.parent) gos.Add(t.gameObject); }
			else gos.Add(this);
			List<T> r = new List<T>();
			foreach (GameObject g in gos)
			{
				if (!inactive && (children || parents) && !g.activeInHierarchy) continue;
				foreach (Component c in g.m_components) if (c is T && !c.m_destroyed) r.Add((T)(object)c);
			}
			return r.ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject g in Engine.AllObjects())
					if (g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy)
					{
						Transform t = g.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject g in Engine.AllObjects()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// This stub keeps no list of defined tags, so a tag no active object carries simply
			// gives null, unlike Unity, which throws when the tag is not defined.
			foreach (GameObject g in Engine.AllObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			if (!activeInHierarchy) return;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) found |= Messages.Send(c, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		/// <summary>
		/// The options argument is ignored and every object is sent DontRequireReceiver, so no
		/// missing-receiver error is ever logged, whereas Unity logs one under RequireReceiver when
		/// nothing in the tree receives the message.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			foreach (GameObject g in tree) if (g.activeInHierarchy) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		internal override void OnDestroyNow()
		{
			if (m_destroyed) return;
			Transform p = m_transform.parent;
			if (p != null) p.m_children.Remove(m_transform);
			DestroyTree();
		}
		void DestroyTree()
		{
			foreach (Component c in m_components.ToArray()) if (!c.m_destroyed) c.OnDestroyNow();
			foreach (Transform c in m_transform.m_children.ToArray()) c.gameObject.DestroyTree();
			m_destroyed = true;
			Engine.s_objects.Remove(this);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
