/*
 * Mirrors a boss's state into an HP widget each frame. Init must be called first to bind the boss;
 * until then Update does nothing. Update swaps the icon between its alive and dead textures when
 * the dead state changes, shows either the rage slider or the normal slider depending on the
 * boss's mode, and writes a rounded-up percentage label.
 */
using UnityEngine;

public class GUIBossHPBar : MonoBehaviour{
	public UITexture m_bossTexture;
	public UISlider	 m_bossNormalHPBar;
	public UISlider  m_bossRageHPBar;
	public UILabel   m_bossHPPercent;

	private bool 		  m_isDead = false;
	private BossBase 	  m_bossBase;

	public Transform bossIconTransform
	{
		get{return m_bossTexture.transform;}
	}

	public void Init(BossBase bossBase)
	{
		m_bossBase = bossBase;
		// Seeding the flag from the boss means the first Update does not reload the icon Init just
		// set.
		m_isDead = m_bossBase.IsDead;
		m_bossTexture.mainTexture = MibeRex.ResourceManager.instance.GetBossIconTexture(bossBase.clientBossData, false);
	}

	void Update(){
		if(null == m_bossBase)
			return;

		if(m_bossBase.IsDead != m_isDead)
		{
			if(m_bossBase.IsDead)
				m_bossTexture.mainTexture = MibeRex.ResourceManager.instance.GetBossIconTexture(m_bossBase.clientBossData, true);
			else
				m_bossTexture.mainTexture = MibeRex.ResourceManager.instance.GetBossIconTexture(m_bossBase.clientBossData, false);

			m_isDead = m_bossBase.IsDead;
		}
		if ( m_bossBase.isRageMode )
		{
			// Checking the active state first avoids calling SetActive on every frame.
			if ( m_bossRageHPBar.isActiveAndEnabled == false)
				m_bossRageHPBar.gameObject.SetActive(true);
			
			if ( m_bossNormalHPBar.isActiveAndEnabled == true)
				m_bossNormalHPBar.gameObject.SetActive(false);


			// HP is capped at _RageBossHP but still divided by maxHp. For example, hp 800 with a
			// cap of 500 and maxHp 1000 gives a slider value of 0.5.
			m_bossRageHPBar.sliderValue = Mathf.Min((float)m_bossBase.hp, (float)m_bossBase.clientBossData._RageBossHP)  / m_bossBase.maxHp;
        }
		else
		{
			if ( m_bossRageHPBar.isActiveAndEnabled == true)
				m_bossRageHPBar.gameObject.SetActive(false);

			if ( m_bossNormalHPBar.isActiveAndEnabled == false)
				m_bossNormalHPBar.gameObject.SetActive(true);

			m_bossNormalHPBar.sliderValue = (float)m_bossBase.hp / m_bossBase.maxHp;
        }
        
		// CeilToInt rounds up, so 0.2% of health left shows as 1%, and only exactly 0 hp shows 0%.
		m_bossHPPercent.text = Mathf.CeilToInt((float)m_bossBase.hp / m_bossBase.maxHp * 100.0f).ToString() + "%";
        
	}
	
	public void ShowHpBar()
	{
		gameObject.SetActive(true);
	}

	public void HideHpBar()
	{
		gameObject.SetActive(false);
		
	}
	
}
