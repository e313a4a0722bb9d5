// Stand-in for the iTween library: each call adds a small component that moves, scales, rotates, punches or shakes the object with Time, then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Scale, Rotate, PunchScale, Shake }

	Kind mKind;
	Vector3 mTo, mFrom;
	float mTime = 1f, mDelay, mElapsed;
	bool mLocal, mStarted;
	/// <summary>
	/// With no easetype key a tween runs linearly; iTween's own default ease is easeOutExpo.
	/// </summary>
	EaseType mEase = EaseType.linear;
	LoopType mLoop = LoopType.none;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args, "position"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args, "scale"); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args, "amount"); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.PunchScale, args, "amount"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args, "amount"); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	// A new tween of the same kind replaces the running one, starting from where it is.
	static void Launch(GameObject target, Kind kind, Hashtable args, string key)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.mKind == kind) old.Kill();
		iTween t = target.AddComponent<iTween>();
		t.mKind = kind;
		t.mTo = (Vector3)args[key];
		// Only the target key and time, delay, islocal, easetype and looptype are read; other keys
		// iTween acts on, such as oncomplete or speed, are ignored here.
		if (args.ContainsKey("time")) t.mTime = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("delay")) t.mDelay = Convert.ToSingle(args["delay"]);
		if (args.ContainsKey("islocal")) t.mLocal = (bool)args["islocal"];
		if (args.ContainsKey("easetype")) t.mEase = (EaseType)args["easetype"];
		if (args.ContainsKey("looptype")) t.mLoop = (LoopType)args["looptype"];
	}

	void Kill()
	{
		enabled = false;
		Destroy(this);
	}

	Vector3 Position
	{
		get { return mLocal ? transform.localPosition : transform.position; }
		set { if (mLocal) transform.localPosition = value; else transform.position = value; }
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < mDelay) return;
		if (!mStarted)
		{
			mStarted = true;
			mFrom = mKind == Kind.Move || mKind == Kind.Shake ? Position
				: mKind == Kind.Rotate ? transform.localEulerAngles : transform.localScale;
		}
		float t = mTime > 0f ? (mElapsed - mDelay) / mTime : 1f;
		bool done = false;
		if (mLoop == LoopType.none)
		{
			if (t >= 1f) { t = 1f; done = true; }
		}
		else if (mLoop == LoopType.loop) t -= Mathf.Floor(t);
		else
		{
			t %= 2f;
			if (t > 1f) t = 2f - t;
		}
		Apply(t);
		if (done) Kill();
	}

	void Apply(float t)
	{
		float e = mEase == EaseType.easeOutQuad ? 1f - (1f - t) * (1f - t) : t;
		switch (mKind)
		{
			case Kind.Move: Position = Vector3.LerpUnclamped(mFrom, mTo, e); break;
			case Kind.Scale: transform.localScale = Vector3.LerpUnclamped(mFrom, mTo, e); break;
			case Kind.Rotate: transform.localEulerAngles = mFrom + mTo * (360f * e); break;
			// Punch and shake swing around the start and end on it.
			case Kind.PunchScale: transform.localScale = mFrom + mTo * (Mathf.Sin(t * Mathf.PI) * (1f - t)); break;
			// The offset follows a fixed sine, so a shake repeats exactly; iTween shakes by random
			// offsets each frame.
			case Kind.Shake: Position = mFrom + mTo * ((1f - t) * Mathf.Sin(mElapsed * 90f)); break;
		}
	}
}
