// Stand-in for NGUI's UICamera: the event camera; UICamera.Click delivers a tap to an object as NGUI messages (OnPress true/false, OnClick).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> sList = new List<UICamera>();

	void Awake() { sList.Add(this); }
	void OnDestroy() { sList.Remove(this); }

	// False while every UICamera there is has been disabled (the game blocks input that way).
	public static bool inputEnabled
	{
		get
		{
			sList.RemoveAll(c => c == null);
			if (sList.Count == 0) return true;
			foreach (UICamera c in sList)
				if (c.enabled && c.gameObject.activeInHierarchy) return true;
			return false;
		}
	}

	// Returns false when the tap does not reach the object: inactive, input blocked, or a disabled button.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy || !inputEnabled || EventDelegate.IsInputBlocked(go)) return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.m_clickable) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		// The tutorial hears of the tap first, so a window this button opens finds its next step waiting.
		EventDelegate.ReportClick(go);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
