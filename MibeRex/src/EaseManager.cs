using UnityEngine;

/// <summary>
/// Easing curves: t is the time so far, b the start value, c the change and d the duration.
/// </summary>
public static class EaseManager
{
	public static float easeInOutSine(float t, float b, float c, float d)
	{
		return -c / 2f * (Mathf.Cos(Mathf.PI * t / d) - 1f) + b;
	}
}
