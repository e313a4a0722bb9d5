using UnityEngine;

/// <summary>
/// Curve helpers for effects that fly along arcs: Bezier points and the control points of an
/// arc bulging to the left of its chord.
/// </summary>
public static class XCUtil
{
	public static Vector2 BezierCurve(Vector2 p0, Vector2 p1, Vector2 p2, float t)
	{
		float u = 1f - t;
		return u * u * p0 + 2f * u * t * p1 + t * t * p2;
	}

	public static Vector2 BezierCurve(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}

	// k scales the bulge: 1 lifts the control points half the chord length off it.
	public static Vector2 GetP1Position(Vector2 p0, Vector2 p3, float k)
	{
		Vector2 d = p3 - p0;
		return p0 + d / 3f + new Vector2(-d.y, d.x) * (0.5f * k);
	}

	public static Vector2 GetP2Position(Vector2 p0, Vector2 p3, float k)
	{
		Vector2 d = p3 - p0;
		return p0 + d * (2f / 3f) + new Vector2(-d.y, d.x) * (0.5f * k);
	}

	// Signed angle in degrees from "from" to "to" in the xy plane, counter-clockwise positive.
	public static float Angle2D(Vector3 from, Vector3 to)
	{
		return Mathf.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
	}
}
