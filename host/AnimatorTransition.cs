using UnityEngine;

// Host side of an animator controller that is not in the source: once the state From has played
// At of its clip (0: at once, 1: to its end), the controller moves on to the state To, bringing up
// Show if one is set.
public class AnimatorTransition : MonoBehaviour
{
	public string m_from, m_to;
	public float m_at;
	public GameObject m_show;
	Animator m_animator;

	public void Set(string from, string to, float at = 0f, GameObject show = null)
	{
		m_from = from;
		m_to = to;
		m_at = at;
		m_show = show;
	}

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
		if (!state.IsName(m_from) || state.normalizedTime < m_at) return;
		if (m_show != null) m_show.SetActive(true);
		m_animator.Play(m_to);
	}
}
