using UnityEngine;

// Host side of the map character's animator controller, which is not in the source: the jump to a
// new stage lands, once its clip (0.11 s delay and 0.8 s move) has played, in Papa_Field_down.
public class MapCharacterAnimation : MonoBehaviour
{
	Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
		if (state.IsName("Papa_Field_jump") && state.normalizedTime >= 1f)
			m_animator.Play("Papa_Field_down");
	}
}
