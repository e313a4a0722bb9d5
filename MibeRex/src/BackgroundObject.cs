using UnityEngine;
using System;

/// <summary>
/// A marker on the road (star, coin, finish line, friend). It scrolls toward the camera with the
/// scenery and calls its end handler once when it reaches the player (depth 0).
/// </summary>
public class BackgroundObject : MonoBehaviour
{
	private Transform m_selfTransform;
	public Transform SelfTransform
	{
		get { if (m_selfTransform == null) { m_selfTransform = transform; } return m_selfTransform; }
	}

	private Transform m_vanishingPoint;
	private float m_baseX;
	private bool m_holdDepth;
	private bool m_isEnded;
	private Action<BackgroundObject> m_onEnd;

	/// <summary>
	/// holdDepth keeps the marker at its depth (the star, which its owner removes after a time);
	/// only its x follows the road.
	/// </summary>
	public void Init(BackgroundPrefab owner, BackgroundItem parent, Transform vanishingPoint, bool holdDepth, Action<BackgroundObject> onEnd)
	{
		m_vanishingPoint = vanishingPoint;
		m_baseX = SelfTransform.localPosition.x;
		m_holdDepth = holdDepth;
		m_isEnded = false;
		m_onEnd = onEnd;
	}

	public void UpdateScroll(float speed, float maxZ)
	{
		Vector3 pos = SelfTransform.localPosition;
		if (!m_holdDepth && !m_isEnded)
			pos.z = Mathf.Max(0f, pos.z - speed * Time.deltaTime);
		pos.x = m_baseX + (maxZ > 0f ? m_vanishingPoint.localPosition.x * pos.z / maxZ : 0f);
		SelfTransform.localPosition = pos;

		if (!m_holdDepth && !m_isEnded && pos.z <= 0f)
		{
			m_isEnded = true;
			if (m_onEnd != null)
				m_onEnd(this);
		}
	}
}
