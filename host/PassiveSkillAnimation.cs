using UnityEngine;

// Host side of the passive-skill banner's animator controller (not in the source): while its clip
// plays the banner shows, and half-way the clip sends DoPassiveSkill, as its animation event did.
public class PassiveSkillAnimation : MonoBehaviour
{
	public GameObject m_banner;
	Animator m_animator;
	bool m_sent;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		float time = m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		bool playing = m_animator.enabled && time < 1f;
		if (m_banner.activeSelf != playing) m_banner.SetActive(playing);
		if (!playing) { m_sent = false; return; }
		if (!m_sent && time >= 0.5f)
		{
			m_sent = true;
			SendMessage("DoPassiveSkill");
		}
	}
}
