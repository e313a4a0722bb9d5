using UnityEngine;
using MibeRex;

// Host side of the StarMovingEffect prefab's tween wiring (the prefab is not in the source): each
// flight plays the tween from its start; on arrival the essence is given (AddSkillEssenceEffect, as
// the tween's onFinished did) and the star goes back to the pool.
public class StarMovingEffectFlight : MonoBehaviour
{
	TweenPosition m_tween;

	void Awake()
	{
		m_tween = GetComponent<TweenPosition>();
		m_tween.duration = 0.5f;
	}

	void OnActive()
	{
		m_tween.ResetToBeginning();
		m_tween.PlayForward();
	}

	void Update()
	{
		if (m_tween.enabled) return;
		GetComponent<GUIGetNormalBlockEffectCtrl>().AddSkillEssenceEffect();
		XCSingleton<XCObjectPool>.instance.Destroy(gameObject);
	}
}
