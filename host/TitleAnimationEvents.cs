using UnityEngine;

// Host side of the title's animator controller, which is not in the source: while the Animator is
// enabled it moves Scene_Logo -> Google_Splash -> Scene_Title (a second each), and at the end of
// Scene_Title sends OpenTermsOfService once, as the clip's animation event did.
public class TitleAnimationEvents : MonoBehaviour
{
	Animator m_animator;
	bool m_started, m_eventSent;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (!m_animator.enabled)
			return;
		AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
		if (!m_started)
		{
			m_started = true;
			if (!state.IsName("Scene_Title"))
				m_animator.Play("Scene_Logo");
		}
		else if (state.normalizedTime < 1f)
			return;
		else if (state.IsName("Scene_Logo"))
			m_animator.Play("Google_Splash");
		else if (state.IsName("Google_Splash"))
			m_animator.Play("Scene_Title");
		else if (state.IsName("Scene_Title") && !m_eventSent)
		{
			m_eventSent = true;
			SendMessage("OpenTermsOfService");
		}
	}
}
