using UnityEngine;
using System.Collections.Generic;
using MibeRex;

/// <summary>
/// The boss of a boss stage: its HP (hit by blocks through AttackBlockEffect), its skills, which
/// it casts every _BossSkillTurn turns at turn start, and its look.
/// </summary>
public class BossBase : GameObserverMonobehaviourClass
{
	public Transform attackPivot;
	public Transform skillPivot;

	[HideInInspector] public int hp;
	[HideInInspector] public int maxHp;
	[HideInInspector] public Google2u.ClientBossDataRow clientBossData;

	Transform m_selfTransform;
	Animator m_animator;
	List<RegFunctionInfo> m_skillInfos = new List<RegFunctionInfo>();
	List<BossSkillBase> m_skills = new List<BossSkillBase>();
	int m_turnCount;
	bool m_isStunned;
	bool m_isCasting;

	public Transform SelfTransform
	{
		get
		{
			if (m_selfTransform == null) m_selfTransform = transform;
			return m_selfTransform;
		}
	}

	public bool IsDead { get { return hp <= 0; } }

	// Below its rage HP the boss is in rage mode (the HP bar switches to the rage bar).
	public bool isRageMode { get { return !IsDead && hp <= clientBossData._RageBossHP; } }

	public void Init(string bossId)
	{
		clientBossData = Google2u.ClientBossData.Instance.GetRow(bossId);
		maxHp = Mathf.Max(1, clientBossData._BossHP);
		hp = maxHp;
		m_turnCount = 0;
		m_isStunned = false;
		m_isCasting = false;
		m_animator = GetComponent<Animator>();

		m_skillInfos.Clear();
		m_skills.Clear();
		List<RegFunctionInfo> infos = XCRegFunction.ParseMultiLine(clientBossData._BossSkill);
		for (int i = 0; i < infos.Count; ++i)
		{
			BossSkillBase skill = BossSkillBase.CreateBlock(infos[i].functionName);
			if (skill == null)
				continue;
			m_skillInfos.Add(infos[i]);
			m_skills.Add(skill);
		}

		XCSingleton<ObserverManager>.instance.AddGameObserver(this);
		GameGUIManager.instance.guiBossHpBar.Init(this);
	}

	/// <summary>
	/// Every _BossSkillTurn turns the skills are reset and join the observers for this turn start;
	/// a stun makes the boss miss its next cast.
	/// </summary>
	public override void OnTurnStart()
	{
		if (IsDead || m_skills.Count == 0 || clientBossData._BossSkillTurn <= 0)
			return;
		++m_turnCount;
		if (m_turnCount < clientBossData._BossSkillTurn)
			return;
		m_turnCount = 0;
		if (m_isStunned)
		{
			m_isStunned = false;
			return;
		}

		PlayAnimation("OnSkill");
		for (int i = 0; i < m_skills.Count; ++i)
		{
			m_skills[i].Init(m_skillInfos[i], clientBossData._BossSkillDelay);
			XCSingleton<ObserverManager>.instance.AddGameObserver(m_skills[i]);
		}
		m_isCasting = true;
	}

	public override void OnEndPhase(GAME_PHASE gamePhase)
	{
		if (gamePhase != GAME_PHASE.TURNSTART || !m_isCasting)
			return;
		for (int i = 0; i < m_skills.Count; ++i)
			XCSingleton<ObserverManager>.instance.RemoveGameObserver(m_skills[i]);
		m_isCasting = false;
	}

	public void DamageToBoss(int damage, bool isSpecialAttack)
	{
		if (IsDead)
			return;
		hp = Mathf.Max(0, hp - damage);
		PlayAnimation(IsDead ? "OnDead" : (isSpecialAttack ? "OnSpecialDamage" : "OnDamage"));
	}

	// Every new special block stuns the boss: it misses its next cast.
	public void DoStun(BlockController newSpecialBlock)
	{
		if (IsDead)
			return;
		m_isStunned = true;
		PlayAnimation("OnStun");
	}

	public void PlayStageFaield()
	{
		PlayAnimation("OnStageFailed");
	}

	void PlayAnimation(string trigger)
	{
		if (m_animator != null)
			m_animator.SetTrigger(trigger);
	}
}
