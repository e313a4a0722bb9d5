/*
 * Animator state hook that forwards each state entry to the BlockModel2D component on the
 * animator's object.
 */
using UnityEngine;
using MibeRex;

public class AnimatorSpriteController : StateMachineBehaviour
{
	private BlockModel2D m_blockModel2D;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The component is looked up once, on the first entry, and then reused.
		if (m_blockModel2D == null)
		{
			m_blockModel2D = animator.GetComponent<BlockModel2D>();
		}
		m_blockModel2D.OnStateEnter (animator, stateInfo, layerIndex);
	}
}
