/*
 * Plays a one-shot Animator on the passive-skill display and disables it once the clip completes;
 * DoPassiveSkill forwards to the game's character controller.
 */
using UnityEngine;
using MibeRex;

public class GUICharacterPassiveSkillInfo : MonoBehaviour
{
	private Animator m_animator = null;
	
	public static GUICharacterPassiveSkillInfo instance
	{
		get
		{
			return GameGUIManager.instance.guiCharacterPassiveSkillInfo;
		}
	}
	
	public void Init()
	{
		m_animator = GetComponent<Animator>();
		m_animator.enabled = true;
		if(!m_animator.isInitialized)
			m_animator.Rebind();
		m_animator.Play(0);
	}

	/// <summary>
	/// 현재 애니메이션이 진행되고 있지 않다.
	/// </summary>
	/// <value>
	///   <c>true</c> 현재 진행되고 있지 않다. <c>false</c> 이다.
	/// </value>
	public bool IsFinished
	{
		get
		{ 
			// Finished when there is no Animator, when the layer-0 normalized time reaches 1, or
			// once Update has disabled the Animator.
			return ( m_animator == null) || (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) || (!m_animator.enabled);
		}
	}
	
	void Update()
	{
		if (m_animator == null) {
			return;
		}
		
		if (IsFinished) {		
			m_animator.enabled = false;
		}
	}
	
	public void DoPassiveSkill()
	{
		if( GameManager.instance.characterController == null )
		{
			return;
		}
		
		GameManager.instance.characterController.DoPassiveSkill();
	}
}
