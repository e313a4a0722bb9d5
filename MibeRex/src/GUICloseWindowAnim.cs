/*
 * Plays an "Open" or "Close" Animator state on this object with a matching sound, and deactivates
 * the object once a fixed close delay has passed. CloseAnimation starts a coroutine that marks the
 * window as closing, waits m_closeWindowAnimationLength seconds, then clears the flag and
 * coroutine handle and calls SetActive(false). OpenAnimation stops a pending close coroutine, so a
 * window reopened during its close delay stays active.
 */
using UnityEngine;
using System.Collections;
using MibeRex;

/// <summary>
/// Gui close window animation
/// </summary>
public class GUICloseWindowAnim : MonoBehaviour
{
	#region only get, don't serialized field.
	GameObject m_selfGameObject;
	Animator m_animator;
	#endregion
	#region only get/set property.
	public GameObject SelfGameObject
	{
		get
		{
			if (m_selfGameObject == null)
			{
				m_selfGameObject = gameObject;
			}
			return m_selfGameObject;
		}
	}
	#endregion
	#region don't serialized field.
	bool m_isCloseAnimation;
	Coroutine m_closeCoroutine;
	#endregion
	#region serialized field.
	public float m_closeWindowAnimationLength = 0.5f;
	public string windowOpenSoundName = "infowindow_in";
	public string windowCloseSoundName = "infowindow_out";
	#endregion
	#region Methods
	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	public void OpenAnimation()
	{
		if (m_isCloseAnimation)
		{
			m_isCloseAnimation = false;
			if (m_closeCoroutine != null)
			{
				StopCoroutine(m_closeCoroutine);
				m_closeCoroutine = null;
			}
		}
		if (m_animator != null)
			m_animator.Play("Open");

		// Play sound
		XCSingleton<SoundManager>.instance.PlaySoundClip(windowOpenSoundName, string.Empty, false, 0, 1f);
	}
	public void CloseAnimation()
	{
		// A second close request while one is pending is ignored, so the sound and the delay are
		// not restarted.
		if (m_isCloseAnimation)
		{
			return;
		}
		// StartCoroutine runs the body up to its first yield at once, so the closing flag is
		// already set when this returns.
		m_closeCoroutine = StartCoroutine(OnCloseAnimation());
	}
	IEnumerator OnCloseAnimation()
	{
		// Play sound
		XCSingleton<SoundManager>.instance.PlaySoundClip(windowCloseSoundName, string.Empty, false, 0, 1f);

		m_isCloseAnimation = true;
		if (m_animator != null)
			m_animator.Play("Close");
		// The wait is a set duration and is not tied to the clip's real length.
		yield return new WaitForSeconds(m_closeWindowAnimationLength);
		m_isCloseAnimation = false;
		m_closeCoroutine = null;
		SelfGameObject.SetActive(false);
	}
	#endregion
}
