// Stand-in for NGUI's UIScrollView, UIDragScrollView and SpringPosition: scroll settings, and a spring that eases an object to its target.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public Movement movement = Movement.Horizontal;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	// No content bounds are measured, so nothing is ever out of bounds to restrict.
	public bool RestrictWithinBounds(bool instant) { return false; }
}

public class UIDragScrollView : MonoBehaviour
{
}

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace;

	void Update()
	{
		Vector3 cur = worldSpace ? transform.position : transform.localPosition;
		Vector3 next = Vector3.Lerp(cur, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((next - target).sqrMagnitude < 0.0001f)
		{
			next = target;
			enabled = false;
		}
		if (worldSpace) transform.position = next; else transform.localPosition = next;
	}
}
