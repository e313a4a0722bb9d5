/*
 * Animator state behaviour with an empty per-frame update, so it adds no behaviour to its state.
 */
using UnityEngine;

namespace MibeRex
{
	public class StateMachineSprite : StateMachineBehaviour 
	{
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		}
	}
}
