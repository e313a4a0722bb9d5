// Stand-in for NGUI's UIPanel and UIRoot: a panel keeps alpha and its clip region and reports each opening to the init handlers.
using System;
using UnityEngine;

public class UIPanel : UIRect
{
	public float alpha = 1f;
	public Vector2 clipOffset;
	// x, y = centre, z, w = size of the clipped view, in the panel's local space.
	public Vector4 baseClipRegion;

	static Action<string> sInitEvent;

	// Custom: every panel that opens (is enabled) passes its object's name to these handlers.
	public static void AddInitEvent(Action<string> onInit) { sInitEvent += onInit; }
	public static void ClearInitEvent() { sInitEvent = null; }

	void OnEnable()
	{
		if (sInitEvent != null) sInitEvent(gameObject.name);
	}

	public Vector2 GetViewSize() { return new Vector2(baseClipRegion.z, baseClipRegion.w); }

	// Bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			float x = baseClipRegion.x + clipOffset.x, y = baseClipRegion.y + clipOffset.y;
			float hw = baseClipRegion.z * 0.5f, hh = baseClipRegion.w * 0.5f;
			Transform t = cachedTransform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x - hw, y - hh, 0f)),
				t.TransformPoint(new Vector3(x - hw, y + hh, 0f)),
				t.TransformPoint(new Vector3(x + hw, y + hh, 0f)),
				t.TransformPoint(new Vector3(x + hw, y - hh, 0f)) };
		}
	}
}

public class UIRoot : MonoBehaviour
{
}
