using UnityEngine;

// Host side of the hug-time (fever) start panel's clip (not in the source): shown for 1.5 s, then hidden.
public class HugTimePanelAnimation : MonoBehaviour
{
	float m_shown;

	void OnEnable()
	{
		m_shown = 0f;
	}

	void Update()
	{
		m_shown += Time.deltaTime;
		if (m_shown >= 1.5f) gameObject.SetActive(false);
	}
}
