using UnityEngine;

// Host side of the map port's animator controller, which is not in the source: the trigger
// on_port_open leads to the state Port_Open.
public class PortAnimation : MonoBehaviour
{
	Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("on_port_open"))
			m_animator.Play("Port_Open");
	}
}
