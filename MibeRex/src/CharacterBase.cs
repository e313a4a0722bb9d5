/*
 * Runs one character's essence gauge and the skills built from its data rows, driven by game-phase
 * observer callbacks. Init loads the character's data, sets the gauge cap from the level, and
 * creates skill objects for its active and passive rows, registering the character and every skill
 * as observers. AddEssence fills the gauge up to the cap. Once the gauge is full, OnStartPhase
 * fires the skills available in that phase and empties the gauge only if any fired.
 * OnUpdateWaitForStartPhase holds the start phase while the passive skill info GUI plays.
 */
using UnityEngine;
using System.Collections.Generic;
using MibeRex;

public class CharacterBase : GameObserverMonobehaviourClass 
{
	private CharacterData						m_characterData;
	private CharacterCardInfo					m_characterCardInfo;
	private Google2u.ClientCharacterDataRow		m_characterDataRow;
	private int 								m_currentEssence;
	private int 								m_maxEssence;
	private Animator 							m_animator;
	private bool 								m_isPlayingPassiveSkill = false;					// 패시브 스킬을 플레이 중인촐

	/// <summary>
	/// Holds skills from both the active and passive rows; passive ones are told apart by
	/// IsPassiveSkill.
	/// </summary>
	List<CharacterSkillBase>					m_characterSkills = new List<CharacterSkillBase>();

	public int Level
	{
		get
		{
			// Without card info the level falls back to 1, which also selects the first essence
			// condition.
			if(m_characterCardInfo == null)
			{
				return 1;
			}
			return m_characterCardInfo.Level;
		}
	}

	public int CurrentEssense
	{
		get { return m_currentEssence; }
	}

	public int MaxEssense 
	{
		get { return m_maxEssence; }
	}

	/// <summary>
	/// Call this before AddEssence or PlaySkillAnimation, which use the animator fetched here. The
	/// client row must load before the cap and the skills are set, because both read it.
	/// </summary>
	public void Init(string charID)
	{
		XCSingleton<ObserverManager>.instance.AddGameObserver(this);
		
		m_characterData 		= DataManager.instance.Character.GetCharacterData(charID);
		m_characterCardInfo		= XCSingleton<UserDataManager>.instance.CharacterCard.GetCharacterInfo(charID);
		m_characterDataRow 		= Google2u.ClientCharacterData.Instance.GetRow(charID);

		m_currentEssence 		= 0;
		// The level picks the list entry, clamped to the list's bounds; e.g. Level 3 with two
		// conditions uses index 1.
		m_maxEssence 			= ParseUtil.ConvertInt(m_characterDataRow._CharacterActiveSkillConditions[Mathf.Clamp(Level-1, 0, m_characterDataRow._CharacterActiveSkillConditions.Count-1)],0);
		Google2u.CharacterSkillDataRow skillRow = m_characterData.GetActiveSkill(Level);

		if(skillRow != null)
		{
			LoadSkillData(skillRow, false);
		}

		Google2u.CharacterSkillDataRow passiveSkillRow	= m_characterData.GetPassiveSkill(Level);
		if(passiveSkillRow != null)
		{
			LoadSkillData(passiveSkillRow, true);
		}
		
		if(m_animator == null)	m_animator = GetComponent<Animator>();
	}

	void LoadSkillData(Google2u.CharacterSkillDataRow row, bool isPassiveSkill)
	{
		List<RegFunctionInfo> skills = XCRegFunction.ParseMultiLine(row._PlayEffect);
		for(int i = 0; i < skills.Count; ++i)
		{
			CharacterSkillBase skill = CharacterSkillBase.CreateSkill(skills[i].functionName);
			skill.Init(this, row, skills[i], m_characterDataRow._CharacterSkillDelay, isPassiveSkill);
			m_characterSkills.Add(skill);

			XCSingleton<ObserverManager>.instance.AddGameObserver(skill);	
		}
	}

	public void AddEssence(int plus)
	{
		// The gauge is capped at the max; e.g. max 5, current 4, plus 3 gives 5. The trigger fires
		// on every call.
		m_animator.SetTrigger("onGetSkillGauge");
		m_currentEssence += plus;
		if(m_currentEssence >= m_maxEssence)
		{
			m_currentEssence = m_maxEssence;
		}
	}

	public void UseAllEssense()
	{
		m_currentEssence = 0;
	}

	public void PlaySkillAnimation()
	{
		m_animator.SetTrigger("onSkill");
	}


	public override void OnStartPhase(GAME_PHASE gamePhase)
	{
		// 에센스 개수 충족 시 해당 스킬 발동
		if(CurrentEssense >= MaxEssense)
		{
			bool isActiveSkillAvailable = false;
			
			for(int i = 0; i < m_characterSkills.Count; ++i)
			{
				// Every skill available in this phase fires, not just the first.
				if(m_characterSkills[i].IsActiveSkillAvailable(gamePhase) == true)
				{
					m_characterSkills[i].ActiveSkill();
					
					isActiveSkillAvailable = true;
				}
			}

			// 발동했다면 사용
			if(isActiveSkillAvailable == true)
			{
				UseAllEssense();
			}
		}	
	}

	public void DoPassiveSkill()
	{
		for(int i = 0; i < m_characterSkills.Count; ++i)
		{
			if(m_characterSkills[i] == null) continue;
			
			if(m_characterSkills[i].IsPassiveSkill == true)
			{
				m_characterSkills[i].PassiveSkill();
			}				
		}
	}
	
	public bool HavePassiveSkill()
	{
		for(int i = 0; i < m_characterSkills.Count; ++i)
		{
			if(m_characterSkills[i] == null) continue;
			
			if(m_characterSkills[i].IsPassiveSkill == true)
			{
				return true;
			}				
		}	
		
		return false;
	}
	
	public override bool OnUpdateWaitForStartPhase()
	{
		if(m_isPlayingPassiveSkill == false)
		{
			m_isPlayingPassiveSkill = true;
			
			if(HavePassiveSkill() == true)
			{
				// Starts the passive info GUI and keeps waiting. Later calls return true once
				// IsFinished is set, and that check runs even when there is no passive skill.
				GUICharacterPassiveSkillInfo.instance.Init();	
				return false;
			}
		}
		else
		{
			if(GUICharacterPassiveSkillInfo.instance.IsFinished == true)
			{
				return true;	
			}
		}		
		
		return false;
	}
}
