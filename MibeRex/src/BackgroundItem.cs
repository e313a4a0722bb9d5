using UnityEngine;

/// <summary>
/// A strip of scenery under the background prefab. Its children scroll toward the camera (z down
/// to 0) and wrap back to the far end; their x bends toward the vanishing point with depth.
/// </summary>
public class BackgroundItem : MonoBehaviour
{
	private Transform m_selfTransform;
	public Transform SelfTransform
	{
		get { if (m_selfTransform == null) { m_selfTransform = transform; } return m_selfTransform; }
	}

	private Transform m_vanishingPoint;
	private Transform[] m_parts;
	private float[] m_baseX;
	private float m_maxZ;

	// The far end of this strip: the largest depth among its parts.
	public float MaxZ
	{
		get { return m_maxZ; }
	}

	public void Init(BackgroundPrefab owner, Transform vanishingPoint)
	{
		m_vanishingPoint = vanishingPoint;
		m_parts = new Transform[SelfTransform.childCount];
		m_baseX = new float[m_parts.Length];
		m_maxZ = 0f;
		// Only the parts present now; markers parented to the strip later scroll themselves.
		for (int i = 0; i < m_parts.Length; ++i)
		{
			m_parts[i] = SelfTransform.GetChild(i);
			m_baseX[i] = m_parts[i].localPosition.x;
			if (m_maxZ < m_parts[i].localPosition.z)
				m_maxZ = m_parts[i].localPosition.z;
		}
	}

	public void UpdateScroll(float speed, float maxZ)
	{
		if (m_parts == null)
			return;
		for (int i = 0; i < m_parts.Length; ++i)
		{
			if (m_parts[i] == null)
				continue;
			Vector3 pos = m_parts[i].localPosition;
			pos.z -= speed * Time.deltaTime;
			if (pos.z < 0f && maxZ > 0f)
				pos.z += maxZ;
			pos.x = m_baseX[i] + (maxZ > 0f ? m_vanishingPoint.localPosition.x * pos.z / maxZ : 0f);
			m_parts[i].localPosition = pos;
		}
	}
}
