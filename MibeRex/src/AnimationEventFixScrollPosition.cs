/*
 * Holds a scroll view reference set in the inspector and gives animations a method to target with
 * an animation event.
 */
using UnityEngine;

public class AnimationEventFixScrollPosition : MonoBehaviour {
	public UIScrollView m_uiScrollView;

	public void FixScrollPosition(AnimationEvent animEvent)
	{
	}
}
