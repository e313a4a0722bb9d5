// Stand-in for NGUI's UIButtonColor, UIButton, UIToggle, UIProgressBar and UISlider: on the OnClick message they run their EventDelegate lists; they keep their value.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	public void SetState(State state, bool instant) { }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	// Whether taps reach the object at all (NGUI switches the collider).
	internal bool m_clickable = true;

	public bool isEnabled
	{
		get { return enabled && m_clickable; }
		set
		{
			m_clickable = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = before; }
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue, mInputBlocked;

	public bool value { get { return mValue; } set { Set(value); } }

	// Custom: a blocked toggle keeps its value on a tap but still runs onChange.
	public void SetIsInputBlocked(bool blocked) { mInputBlocked = blocked; }

	void OnClick()
	{
		if (!enabled) return;
		if (mInputBlocked) Notify();
		else if (!(group != 0 && mValue)) Set(!mValue);
	}

	public void Set(bool state)
	{
		if (mValue == state) return;
		mValue = state;
		if (state && group != 0)
			foreach (UIToggle t in Object.FindObjectsOfType<UIToggle>())
				if (t != this && t.group == group) t.Set(false);
		Notify();
	}

	// A Set made by an onChange handler does not run onChange again.
	void Notify()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }
}
