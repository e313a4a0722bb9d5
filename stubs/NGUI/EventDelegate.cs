// Stand-in for NGUI's EventDelegate: a callback or a (target, method name) pair run by reflection, plus this game's input block.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	// Custom: while a block is on, only the object named sBlockName takes clicks (none if empty),
	// and each passed click is reported to sExecuteDelegate.OnButtonClicked(name) before it runs.
	public static MonoBehaviour sExecuteDelegate;
	static string sBlockName;

	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		return Call(target, methodName, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}

	static bool Call(object obj, string name, object arg)
	{
		Type[] sig = arg == null ? Type.EmptyTypes : new Type[] { arg.GetType() };
		MethodInfo m = null;
		for (Type t = obj.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, sig, null);
		if (m == null)
		{
			Debug.LogWarning("EventDelegate: no method " + name + " on " + obj.GetType().Name);
			return false;
		}
		try { m.Invoke(obj, arg == null ? null : new object[] { arg }); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public static void ActiveInputBlock(string buttonName) { sBlockName = buttonName ?? string.Empty; }
	public static void DeactiveInputBlock() { sBlockName = null; }
	public static bool IsInputBlocked(GameObject go) { return sBlockName != null && (sBlockName.Length == 0 || go.name != sBlockName); }

	internal static void ReportClick(GameObject go)
	{
		if (sBlockName != null && sExecuteDelegate != null) Call(sExecuteDelegate, "OnButtonClicked", go.name);
	}
}
