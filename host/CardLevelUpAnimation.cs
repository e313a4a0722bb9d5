using UnityEngine;

// Host side of the level-up panel's animator controller (not in the source): the card_levelup
// clip brings up the level-up effect.
public class CardLevelUpAnimation : MonoBehaviour
{
	public GameObject m_effect;
	Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("card_levelup"))
		{
			m_effect.SetActive(true);
			m_animator.Play("card_levelup_idle");
		}
	}
}
