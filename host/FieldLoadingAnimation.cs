using UnityEngine;

// Host side of the lobby's map-loading animator controller, which is not in the source: the
// trigger LoadingComplete leads to the state field_loading_end.
public class FieldLoadingAnimation : MonoBehaviour
{
	Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("LoadingComplete"))
			m_animator.Play("field_loading_end");
	}
}
