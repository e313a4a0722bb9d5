/*
 * Drives the character level-up popup. OpenPanel fills in the current and next-level skill texts,
 * the gold price and the button state from the level tables and the player's card info.
 * LevelUpBtnClicked applies the level-up to local data through UserDataManager first, then sends
 * the server packet inside a session check; if the session check fails, the packet goes to the
 * sync manager's error path instead. Alongside this, a coroutine animates a second card copy from
 * its old to its new values and blocks EffectBtnClicked until it finishes. After that, the panel
 * closes and fires its close event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Google2u;

public class GUICharacterLevelUpPanel : MonoBehaviour
{
	public Animator m_animator;

	public UIPanel m_panel;

	public UILabel m_nameLabel;

	public Transform m_infoItemRoot;
	public GameObject m_listItemPrefab;
	/// <summary>
	/// Prefab copy that shows the card in the info area; it is created in Awake.
	/// </summary>
	GUICharacterListItem m_infoItem;

	public UILabel m_activeSkillLabel;
	public UILabel m_activeSkillGaugeLabel;
	public UILabel m_nextActiveSkillLabel;
	public UILabel m_nextActiveSkillGaugeLabel;

	public UILabel m_passiveSkillLabel;
	public UILabel m_nextPassiveSkillLabel;
	public UIGrid m_passiveSkillGrid;

	public UILabel m_levelupPriceLabel;
	public UIButton m_levelupBtn;

	public GameObject m_effectObject;
	public GameObject m_effectActiveSkillObject;
	public GameObject m_effectPassiveSkillObject;
	public UILabel m_effectNameLabel;
	public Transform m_effectItemRoot;
	/// <summary>
	/// Second prefab copy shown in the level-up effect; it is refreshed partway through the
	/// animation to show post-level-up values.
	/// </summary>
	GUICharacterListItem m_effectItem;
	public UILabel m_effectActiveSkillLabel;
	public UILabel m_effectActiveSkillGaugeLabel;
	public UILabel m_effectPassiveSkillLabel;
	public UISlider m_effectExpSlider;
	public UILabel m_effectExpLabel;
	public TweenScale m_effectLevelTween;


	CharacterCardInfo m_characterInfo;
	CharacterData m_characterData;

	public delegate void WindowCloseEvent();

	/// <summary>
	/// Subscribers are invoked by ClosePanel and then all removed, so each subscription lasts for
	/// one close only.
	/// </summary>
	public event WindowCloseEvent windowCloseEvent;

	public GameObject m_activeSkillArrow;
	public GameObject m_passiveSkillArrow;

	/// <summary>
	/// Set by SetEffectInfo; SetActiveEffectSkill and SetPassiveEffectSkill return early unless the
	/// matching flag is true.
	/// </summary>
	bool m_isActiveEffectSkillEnabled = false;
	bool m_isPassiveEffectSkillEnabled = false;

	/// <summary>
	/// Blocks repeated level-up taps; only OpenPanel resets it, so each opening allows at most one
	/// attempt.
	/// </summary>
	bool m_isLevelUpBtnClicked = false;
	/// <summary>
	/// True while LevelUpProcess runs; EffectBtnClicked ignores taps during that time.
	/// </summary>
	bool m_isLevelupProcess = false;

	void Awake()
	{
		// Assigning transform.parent keeps the world position, so the local position, rotation and
		// scale are reset afterwards to seat the item at the root.
		m_infoItem = (GameObject.Instantiate(m_listItemPrefab) as GameObject).GetComponent<GUICharacterListItem>();
		m_infoItem.transform.parent = m_infoItemRoot.transform;
		m_infoItem.transform.localPosition = Vector3.zero;
		m_infoItem.transform.localRotation = Quaternion.identity;
		m_infoItem.transform.localScale = Vector3.one;
		m_infoItem.SetIsListItem(false);

		m_effectItem = (GameObject.Instantiate(m_listItemPrefab) as GameObject).GetComponent<GUICharacterListItem>();
		m_effectItem.transform.parent = m_effectItemRoot.transform;
		m_effectItem.transform.localPosition = Vector3.zero;
		m_effectItem.transform.localRotation = Quaternion.identity;
		m_effectItem.transform.localScale = Vector3.one;
		m_effectItem.SetIsListItem(false);
	}

	void SetActiveEffectSkill()
	{
		if (!m_isActiveEffectSkillEnabled)
		{
			return;
		}

		m_effectActiveSkillObject.SetActive(true);
	}

	void SetPassiveEffectSkill()
	{
		if (!m_isPassiveEffectSkillEnabled)
		{
			return;
		}

		m_effectPassiveSkillObject.SetActive(true);
	}

	/// <summary>
	/// Expects the player to own the card, because the card info's Level and Num are read with no
	/// null check.
	/// </summary>
	void SetCharacterData(CharacterData characterData)
	{
		m_characterData = characterData;
		m_characterInfo = XCSingleton<UserDataManager>.instance.CharacterCard.GetCharacterInfo(characterData.InternalName);

		m_infoItem.SetCharacterData(m_characterData);

		m_nameLabel.text = DataManager.instance.String.Get(m_characterData.DispalyName);

		CharacterSkillDataRow activeSkill = m_characterData.GetActiveSkill(m_characterInfo.Level);

		if (activeSkill == null)
		{
			m_activeSkillLabel.text = String.Empty;
		}
		else
		{
			m_activeSkillLabel.text = DataManager.instance.String.Get(activeSkill._Desc);
		}

		CharacterSkillDataRow passiveSkill = m_characterData.GetPassiveSkill(m_characterInfo.Level);

		// With no passive skill at the current level, a fixed description key is shown and the
		// passive found at the table's max level is previewed as the next one.
		if (passiveSkill == null)
		{
			m_passiveSkillLabel.text = DataManager.instance.String.Get("skill_passive_5level_desc");

			CharacterSkillDataRow lastPassiveSkill = m_characterData.GetPassiveSkill(DataManager.instance.CharacterLevel.MaxLevel);
			if (lastPassiveSkill == null)
			{
				m_nextPassiveSkillLabel.text = String.Empty;
			}
			else
			{
				m_nextPassiveSkillLabel.text = DataManager.instance.String.Get(lastPassiveSkill._Desc);
			}
		}
		else
		{
			m_passiveSkillLabel.text = DataManager.instance.String.Get(passiveSkill._Desc);
			m_nextPassiveSkillLabel.text = String.Empty;
		}

		// Label contents changed, so the grid lays out its children again.
		m_passiveSkillGrid.Reposition();


		CharacterSkillDataRow nextActiveSkill = m_characterData.GetActiveSkill(m_characterInfo.Level + 1);

		if (nextActiveSkill == null)
		{
			m_nextActiveSkillLabel.text = String.Empty;
		}
		else
		{
			m_nextActiveSkillLabel.text = DataManager.instance.String.Get(nextActiveSkill._Desc);
		}
	
		// Level 1 has no gauge text. From level 2 the key is built from the level, e.g. level 3
		// gives skill_active_3level_desc.
		if (m_characterInfo.Level == 1)
		{
			m_activeSkillGaugeLabel.text = String.Empty;
		}
		else
		{
			m_activeSkillGaugeLabel.text = DataManager.instance.String.Get("skill_active_" + m_characterInfo.Level.ToString() + "level_desc");
		}

		m_nextActiveSkillGaugeLabel.text = DataManager.instance.String.Get("skill_active_" + (m_characterInfo.Level + 1).ToString() + "level_desc");

		

		// Price and card cost come from the next level's row; e.g. at level 2 the row for level 3
		// is used.
		int levelupPrice = DataManager.instance.CharacterLevel.GetLevelData(m_characterInfo.Level + 1).Gold;

		// "n0" formats with group separators and no decimals, e.g. 12000 becomes 12,000 under an
		// English culture.
		m_levelupPriceLabel.text = levelupPrice.ToString("n0");

		int levelupCardCount = DataManager.instance.CharacterLevel.GetLevelData(m_characterInfo.Level + 1).Card;

		// The button is disabled when the player holds fewer cards than the next level needs. Gold
		// is checked only when the button is clicked.
		if (levelupCardCount > m_characterInfo.Num)
		{
			m_levelupBtn.isEnabled = false;
		}
		else
		{
			m_levelupBtn.isEnabled = true;
		}
	}

	public void OpenPanel(CharacterData characterData)
	{
		gameObject.SetActive(true);
		// DontRequireReceiver stops SendMessage from raising an error when no component on this
		// object handles the animation message.
		SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
		SetCharacterData(characterData);

		m_isLevelUpBtnClicked = false;

		m_panel.alpha = 1f;
	}

	public void ClosePanel()
	{
		SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);

		if (windowCloseEvent != null)
		{
			windowCloseEvent();
		}

		windowCloseEvent = null;
	}

	public void LevelUpBtnClicked()
	{
		if (m_isLevelUpBtnClicked)
		{
			return;
		}

		// The flag is set before the checks, so even an early return for missing gold or cards
		// keeps the button locked until the panel reopens.
		m_isLevelUpBtnClicked = true;

		int levelupGold = DataManager.instance.CharacterLevel.GetLevelData(m_characterInfo.Level + 1).Gold;
		int levelupCardCount = DataManager.instance.CharacterLevel.GetLevelData(m_characterInfo.Level + 1).Card;


		// Too little gold sends the player to the gold shop and closes this panel.
		if (levelupGold > XCSingleton<UserDataManager>.instance.UserData.Gold)
		{
			XCSingleton<LobbyGUIManager>.instance.OpenGoldShopPanel();
			ClosePanel();
			return;
		}

		if (levelupCardCount > m_characterInfo.Num)
		{
			ClosePanel();
			return;
		}

		

		// The request record is built from the pre-level-up values: new_level is the current level
		// plus one, and the timestamp is the time manager's Unix time.
		c2s.CharacterLevelUp.CharacterLevelUpInfo info = new c2s.CharacterLevelUp.CharacterLevelUpInfo();
		info.char_id = m_characterData.ID;
		info.new_level = m_characterInfo.Level + 1;
		info.used_gold = levelupGold;
		info.used_card = levelupCardCount;
		info.levelup_time = XCSingleton<TimeManager>.instance.CurUnixTime;


		// Runs before OnCharacterLevelUp, so the effect view captures the card's values as they
		// stand before the local update.
		SetEffectInfo();
		StartLevelUpProcess();


		

		// Local data changes at once, without waiting for any server reply.
		XCSingleton<UserDataManager>.instance.OnCharacterLevelUp(info);


		XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((success) =>
			{
				// The packet is built inside the callback, so it carries the session key as it
				// stands after the session check.
				c2s.CharacterLevelUp packet = new c2s.CharacterLevelUp();
				packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
				packet.infos.Add(info);


				if (success)
				{
					XCSingleton<NetworkManager>.instance.SendPacket(packet, null, false);
				}
				else
				{
					XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
				}
			}
		);
	}


	/// <summary>
	/// Copies the next-skill labels into the effect view. It hides the effect item's own gauge and
	/// mirrors that gauge's value and text on the larger effect slider.
	/// </summary>
	void SetEffectInfo()
	{
		m_effectNameLabel.text = DataManager.instance.String.Get(m_characterData.DispalyName);



		m_effectItem.SetCharacterData(m_characterData);
		m_effectItem.m_upgradeAvailableObject.SetActive(false);
		m_effectItem.m_expSlider.gameObject.SetActive(false);
		m_effectExpSlider.value = m_effectItem.m_expSlider.value;
		m_effectExpLabel.text = m_effectItem.m_expLabel.text;
		
		m_effectActiveSkillLabel.text = m_nextActiveSkillLabel.text;

		m_effectActiveSkillGaugeLabel.text = DataManager.instance.String.Get("skill_active_" + (m_characterInfo.Level + 1).ToString() + "level_desc");

		m_effectPassiveSkillLabel.text = m_nextPassiveSkillLabel.text;

		// An empty next-active label means no active skill at the next level, so no active unlock
		// is flagged.
		if (String.IsNullOrEmpty(m_nextActiveSkillLabel.text))
		{
			m_isActiveEffectSkillEnabled = false;
		}
		else
		{
			m_isActiveEffectSkillEnabled = true;
		}


		// The passive unlock is flagged only when the new level is exactly 5.
		if (m_characterInfo.Level + 1 == 5)
		{
			m_isPassiveEffectSkillEnabled = true;
		}
		else
		{
			m_isPassiveEffectSkillEnabled = false;
		}
	}

	void StartLevelUpProcess()
	{
		StartCoroutine(LevelUpProcess());
	}

	/// <summary>
	/// Timing: 0.6 s of the card_levelup animation, then 0.8 s draining the slider from 1 to 0,
	/// then a refresh to the new values with a level-label pop, then a 1 s hold before taps are
	/// accepted.
	/// </summary>
	IEnumerator LevelUpProcess()
	{
		m_effectActiveSkillObject.SetActive(false);
		m_effectPassiveSkillObject.SetActive(false);

		m_isLevelupProcess = true;
		

		m_animator.Play("card_levelup");
		yield return new WaitForSeconds(0.6f);



		m_effectExpLabel.enabled = false;
		float progress = 1f;
		float timeCnt = 0f;
		float timeLimit = 0.8f;
		// Progress is elapsed time over 0.8 s, e.g. after 0.4 s the slider reads 0.5. The last
		// step can pass 0.8, and the refresh below sets the final value anyway.
		while (timeCnt < timeLimit)
		{
			timeCnt += Time.deltaTime;
			progress = timeCnt / timeLimit;
			m_effectExpSlider.value = 1f - progress;

			yield return new WaitForEndOfFrame();
		}

		// Passing the same CharacterData again re-reads the player's card info, so the gauge and
		// level now show the post-level-up state.
		m_effectItem.SetCharacterData(m_effectItem.CharacterData);
		m_effectExpSlider.value = m_effectItem.m_expSlider.value;
		m_effectExpLabel.text = m_effectItem.m_expLabel.text;
		m_effectExpLabel.enabled = true;


		// A new TweenScale copies its settings from m_effectLevelTween, which serves as a
		// template. It destroys itself when finished, so repeated level-ups don't leave extra
		// components on the label.
		TweenScale tween = m_effectItem.m_levelLabel.gameObject.AddComponent<TweenScale>();
		tween.from = m_effectLevelTween.from;
		tween.to = m_effectLevelTween.to;
		tween.style = m_effectLevelTween.style;
		tween.duration = m_effectLevelTween.duration;
		tween.animationCurve = m_effectLevelTween.animationCurve;
		tween.Play(true);
		tween.AddOnFinished(
			delegate()
			{
				Destroy(tween);
			}
		);

		yield return new WaitForSeconds(1f);


		m_isLevelupProcess = false;
	}

	public void EffectBtnClicked()
	{
		if (m_isLevelupProcess)
		{
			return;
		}

		m_effectObject.SetActive(false);

		m_panel.alpha = 1f;
		ClosePanel();
	}
}
