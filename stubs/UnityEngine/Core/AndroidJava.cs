// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass: calls go by name to C# objects registered per Java class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		readonly object m_target;
		readonly string m_name;

		public AndroidJavaObject(object target) { m_target = target; m_name = target == null ? "null" : target.GetType().Name; }
		internal AndroidJavaObject(object target, string name) { m_target = target; m_name = name; }

		object Invoke(BindingFlags kind, string member, object[] args)
		{
			if (m_target == null) { Debug.LogError("No Java stand-in registered for " + m_name + " (" + member + ")"); return null; }
			Type type = m_target as Type ?? m_target.GetType();
			object[] a = Array.ConvertAll(args ?? new object[0], x => x is AndroidJavaObject ? ((AndroidJavaObject)x).m_target : x);
			try { return type.InvokeMember(member, kind | Flags, null, m_target is Type ? null : m_target, a); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		static T Wrap<T>(object r)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(r == null || r is AndroidJavaObject ? (AndroidJavaObject)r : new AndroidJavaObject(r));
			if (r == null) return default(T);
			return r is T ? (T)r : (T)Convert.ChangeType(r, typeof(T));
		}

		public void Call(string methodName, params object[] args) { Invoke(BindingFlags.InvokeMethod, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(BindingFlags.InvokeMethod, methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(BindingFlags.InvokeMethod, methodName, args)); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, object> s_registry = new Dictionary<string, object>();

		// staticTarget: an object whose public methods stand for the Java class's, or a Type for static methods.
		public static void Register(string javaClassName, object staticTarget) { s_registry[javaClassName] = staticTarget; }
		static object Lookup(string name) { object t; s_registry.TryGetValue(name, out t); return t; }

		public AndroidJavaClass(string className) : base(Lookup(className), className) { }
	}
}
