using UnityEngine;

// Host side of the treasure open panel's animator controller, which is not in the source: on
// showing it plays Box_Open, whose clip sends SetBoxOpenImage half-way, as its animation event did.
public class TreasureOpenAnimation : MonoBehaviour
{
	Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		m_animator.Play("Box_Open");
	}

	void Update()
	{
		AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
		if (state.IsName("Box_Open") && state.normalizedTime >= 0.5f)
		{
			m_animator.Play("Box_Idle");
			SendMessage("SetBoxOpenImage");
		}
	}
}
