/*
 * Shows the character card list and a detail view for the chosen card, and turns button presses
 * into local user-data changes followed by server packets. OpenPanel fills the grid through
 * SetList, which reuses pooled list items, picks the equipped card as the selection and passes it
 * to ListItemClicked, which highlights it and fills the detail labels through SetInfo. The equip,
 * unequip and mileage handlers first apply the change to UserDataManager, then refresh the session
 * and either send the packet or pass it to ServerSyncManager. Level-up, conversion and the mileage
 * reward open other lobby panels and subscribe SetList to their close event, so the list is
 * rebuilt once they close.
 */
using UnityEngine;
using System.Collections.Generic;
using MibeRex;


public class GUICharacterPanel : MonoBehaviour
{
	public Transform m_infoItemRoot;
	/// <summary>
	/// A separate copy of the list-item prefab, made in Awake, that mirrors the selected card in
	/// the detail area; the Convert and Level-up handlers read the character from it.
	/// </summary>
	GUICharacterListItem m_infoItem;			// 캐릭터 정보 Item
	public UILabel m_nameLabel;
	public UILabel m_activeSkillLabel;			// 캐릭터 능력 Label
	public UILabel m_activeSkillGaugeLabel;		// 캐릭터 능력 Gauge Label
	public UILabel m_passiveSkillLabel;			// 캐릭터 소지 효과 Label
	public UIButton m_mileageConvertBtn;
	public UIButton m_equipBtn;
	public UIButton m_unequipBtn;
	public UIButton m_levelupBtn;
	
	public UIGrid m_grid;
	public GameObject m_listItemPrefab;
	
	/// <summary>
	/// Pool of grid items in display order. It only grows: SetList reuses entries by index and
	/// deactivates any beyond the current character count.
	/// </summary>
	List<GUICharacterListItem> m_itemList = new List<GUICharacterListItem>();
	/// <summary>
	/// Kept between SetList calls, so a rebuild keeps the previous selection unless the equipped
	/// card replaces it.
	/// </summary>
	GUICharacterListItem m_selectedItem;
	
	public UISlider m_mileageSlider;
	public UILabel m_mileageLabel;
	public GameObject m_mileageFullObject;
	public GameObject m_mileageNotFullObject;
	void Awake()
	{
		// The local transform is reset after reparenting so the copy sits at the root's origin
		// with unit scale; SetIsListItem(false) marks it as the info display rather than a grid
		// entry.
		m_infoItem = ((GameObject)Instantiate(m_listItemPrefab)).GetComponent<GUICharacterListItem>();
		m_infoItem.transform.parent = m_infoItemRoot.transform;
		m_infoItem.transform.localPosition = Vector3.zero;
		m_infoItem.transform.localRotation = Quaternion.identity;
		m_infoItem.transform.localScale = Vector3.one;
		m_infoItem.SetIsListItem(false);
	}
	
	public void OpenPanel()
	{
		gameObject.SetActive(true);
		// DontRequireReceiver lets the panel open even when no component handles the animation
		// message.
		SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
		SetList();
	}
	
	public void ClosePanel()
	{
		// Clears the "new" mark on every pooled item before the close animation; null slots are
		// skipped.
		for (int i = 0; i < m_itemList.Count; i++)
		{
			if (m_itemList[i] == null)
				continue;
			m_itemList[i].SetNewDisable();
		}
		SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
	}
	
	void SetList()
	{
		int index = 0;
		// Example: with 5 pooled items and 3 characters, items 0–2 are refilled and items 3–4 are
		// hidden by the loop after this one; with 7 characters, two new items are instantiated and
		// appended.
		foreach (CharacterData characterData in DataManager.instance.Character.GetCharacterDataList())
		{
			// 아이템 목록을 construct 한다.
			if (index >= m_itemList.Count)
			{
				GUICharacterListItem obj = ((GameObject)Instantiate(m_listItemPrefab)).GetComponent<GUICharacterListItem>();
				obj.transform.parent = m_grid.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
				obj.SetCharacterPanel(this);
				m_itemList.Add(obj);
			}
			
			m_itemList[index].SetCharacterData(characterData);
			// The equipped card's item becomes the selection; if no item matches, the previous
			// selection stays.
			if (UserDataManager.instance.UserData.EquippedCard == m_itemList[index].CharacterData.ID)						
				m_selectedItem = m_itemList[index];
			index++;
		}
		
		for (int i = index; i < m_itemList.Count; i++)
		{
			m_itemList[i].gameObject.SetActive(false);
		}
		
		// Reposition lays the grid out again after items were added or hidden.
		m_grid.Reposition();
		
		// With no earlier selection and no equipped match, the first item is selected.
		if (null == m_selectedItem)
			m_selectedItem = m_itemList[0];
		
		ListItemClicked(m_selectedItem);
		
		// Exactly one of the two mileage indicators is active, depending on whether mileage is
		// full.
		m_mileageFullObject.SetActive(UserDataManager.instance.UserData.IsMileageFull);
		m_mileageNotFullObject.SetActive(!UserDataManager.instance.UserData.IsMileageFull);
	}
	
	public void Update()
	{
		// Runs every frame so the bar follows mileage changes made elsewhere; for example, 30
		// mileage against a maximum of 120 gives slider 0.25 and the label "30/120".
		m_mileageSlider.value = (float)UserDataManager.instance.UserData.CardMileage / (float)DataManager.instance.Common.MileageMax;
		m_mileageLabel.text = UserDataManager.instance.UserData.CardMileage.ToString() + "/" + DataManager.instance.Common.MileageMax.ToString();
	}
	
	public void ListItemClicked(GUICharacterListItem listItem)
	{
		// Only the clicked item stays highlighted; every other pooled item is deselected.
		foreach (GUICharacterListItem item in m_itemList)
		{
			item.SetSelected(listItem == item);
		}
		m_selectedItem = listItem;
		// Info 를 설정한다.
		SetInfo(m_selectedItem.CharacterData);
	}
	
	void SetInfo(CharacterData characterData)
	{
		// infoItem Setting
		m_infoItem.SetCharacterData(characterData);
		
		// PanelData Setting
		m_nameLabel.text = DataManager.instance.String.Get(characterData.DispalyName);
		

		// user정보가 있는지 확인
		CharacterCardInfo characterCardInfo = UserDataManager.instance.CharacterCard.GetCharacterInfo(characterData.InternalName);
		// Null means the user does not own this character. The buttons stay visible, but equip and
		// level-up are disabled, and the skills are described at level 1.
		if (characterCardInfo == null)
		{
			m_mileageConvertBtn.gameObject.SetActive(false);
			m_unequipBtn.gameObject.SetActive(false);
			m_equipBtn.gameObject.SetActive(true);
			m_levelupBtn.gameObject.SetActive(true);
			m_equipBtn.isEnabled = false;
			m_levelupBtn.isEnabled = false;
			
			// level 1에 맞게 설정
			Google2u.CharacterSkillDataRow activeSkillRow = characterData.GetActiveSkill(1);
			if (activeSkillRow == null)
				m_activeSkillLabel.text = string.Empty;
			else
				m_activeSkillLabel.text = DataManager.instance.String.Get(activeSkillRow._Desc);
			m_activeSkillGaugeLabel.text = string.Empty;
			
			Google2u.CharacterSkillDataRow passiveSkillRow = characterData.GetPassiveSkill(1);
			if (passiveSkillRow == null)
				m_passiveSkillLabel.text = string.Empty;
			else
				m_passiveSkillLabel.text = DataManager.instance.String.Get(passiveSkillRow._Desc);							
		}
		else
		{
			m_mileageConvertBtn.gameObject.SetActive(true);
			// Exactly one of equip and unequip is shown, depending on whether this character is
			// the equipped card.
			m_unequipBtn.gameObject.SetActive(UserDataManager.instance.UserData.EquippedCard == characterData.ID);
			m_equipBtn.gameObject.SetActive(!(UserDataManager.instance.UserData.EquippedCard == characterData.ID));
			m_levelupBtn.gameObject.SetActive(true);
			m_equipBtn.isEnabled = true;
			m_levelupBtn.isEnabled = true;
			// At or above the table's maximum level, the level-up button stays visible but
			// disabled.
			if (characterCardInfo.Level >= DataManager.instance.CharacterLevel.MaxLevel)
			{
				m_levelupBtn.isEnabled = false;
			}
			
			// character. level 에 맞게 설정				
			Google2u.CharacterSkillDataRow activeSkillRow = characterData.GetActiveSkill(characterCardInfo.Level);
			if (activeSkillRow == null)
				m_activeSkillLabel.text = string.Empty;
			else
				m_activeSkillLabel.text = DataManager.instance.String.Get(activeSkillRow._Desc);
			// At level 1 the gauge text is empty; at level 3 the lookup key becomes
			// "skill_active_3level_desc".
			if (characterCardInfo.Level == 1)
				m_activeSkillGaugeLabel.text = string.Empty;
			else
				m_activeSkillGaugeLabel.text = DataManager.instance.String.Get("skill_active_" + characterCardInfo.Level.ToString() + "level_desc");
				
			Google2u.CharacterSkillDataRow passiveSkillRow = characterData.GetPassiveSkill(characterCardInfo.Level);
			if (passiveSkillRow == null)
				m_passiveSkillLabel.text = DataManager.instance.String.Get("skill_passive_5level_desc");// 패시브스킬이 없으면 5레벨에 맞는 스킬을 출력
			else
				m_passiveSkillLabel.text = DataManager.instance.String.Get(passiveSkillRow._Desc);
		}
	}
	
	public void MileageBtnClicked()
	{
		// The mileage reward is only given when mileage is full; otherwise the click does nothing.
		if (!UserDataManager.instance.UserData.IsMileageFull)
			return;
		
		TreasureBoxData treasureBoxData = DataManager.instance.TreasureBox.GetFreeTreasureBox(true);
		
		List<RewardData> rewardData = DataManager.instance.TreasureBox.OpenTreasureBox(treasureBoxData);
		// SetList is subscribed before the panel opens, so the list and mileage indicators are
		// rebuilt when the reward window closes.
		LobbyGUIManager.instance.m_treasureOpenPanel.windowCloseEvent += SetList;
		LobbyGUIManager.instance.OpenTreasureOpenPanel( treasureBoxData, rewardData );
		
		c2s.TreasureOpen.TreasureOpenInfo info = new c2s.TreasureOpen.TreasureOpenInfo();
		info.box_id = treasureBoxData.ID;
		// The opening is recorded as paid in mileage, at the full mileage maximum.
		info.price_type = (int)TREASURE_PRICE_TYPE.TPT_MILEAGE;
		info.price_param = DataManager.instance.Common.MileageMax;
		info.open_time = (int)TimeManager.instance.CurUnixTime;
		 
		foreach (var reward in rewardData)
		{
			var proto_reward = new c2s.Reward();
			{
				proto_reward.type = (int)reward.Type;
				// Reward parameters go through UserDataManager's conversion before they are packed
				// into the packet.
				proto_reward.param1 = UserDataManager.instance.ConvertRewardParam1(reward.Type, reward.Param1);
				proto_reward.param2 = UserDataManager.instance.ConvertRewardParam2(reward.Type, reward.Param2);
				info.rewards.Add( proto_reward );
			}
		}
		
		{
			// Local user data is updated at once, before the server learns of the opening.
			UserDataManager.instance.OnTreasureOpen( info );
		}
		
		// The packet is built inside the callback, so it carries the session key as it stands
		// after any refresh. On failure it goes to ServerSyncManager instead of being sent.
		NetworkManager.instance.CheckAndRefreshSession(
			(success) =>
		{
			c2s.TreasureOpen protocol = new c2s.TreasureOpen();
			{
				protocol.session_key = SessionManager.instance.SessionKey;
				protocol.infos.Add( info );
			}
			
			if (success)
			{
				NetworkManager.instance.SendPacket(protocol);
			}
			else
			{
				ServerSyncManager.instance.PacketErrorOccured(protocol);
			}
		});
			
		// The character panel closes while the treasure panel shows the rewards.
		ClosePanel();
	}
	
	public void ConvertMileageBtnClicked()
	{
		LobbyGUIManager.instance.m_mileageConvertPanel.windowCloseEvent += SetList;
		LobbyGUIManager.instance.OpenMileageConvertPanel(m_infoItem.CharacterData);
	}
	
	public void EquipBtnClicked()
	{
		c2s.CharacterEquip.CharacterEquipInfo info = new c2s.CharacterEquip.CharacterEquipInfo();
		info.char_id = m_infoItem.CharacterData.ID;
		info.equip_time = (int)TimeManager.instance.CurUnixTime;
		// The equip is applied locally first, so that SetList redraws with the new equipped card
		// as the selection and its unequip button showing.
		UserDataManager.instance.OnCharacterEquip(info);
		SetList();
		
		NetworkManager.instance.CheckAndRefreshSession(
			(success) =>
		{
			c2s.CharacterEquip protocol = new c2s.CharacterEquip();
			{
				protocol.session_key = SessionManager.instance.SessionKey;
				protocol.infos.Add( info );
			}
			
			if (success)
			{
				NetworkManager.instance.SendPacket(protocol);
			}
			else
			{
				ServerSyncManager.instance.PacketErrorOccured(protocol);
			}
		});
	}
		
	public void UnequipBtnClicked()
	{
		c2s.CharacterEquip.CharacterEquipInfo info = new c2s.CharacterEquip.CharacterEquipInfo();
		// A char_id of 0 expresses unequip in the same CharacterEquip packet that equip uses.
		info.char_id = 0;
		info.equip_time = (int)TimeManager.instance.CurUnixTime;
		UserDataManager.instance.OnCharacterEquip(info);
		SetList();
		
		NetworkManager.instance.CheckAndRefreshSession(
			(success) =>
		{
			c2s.CharacterEquip protocol = new c2s.CharacterEquip();
			{
				protocol.session_key = SessionManager.instance.SessionKey;
				protocol.infos.Add( info );
			}
			
			if (success)
			{
				NetworkManager.instance.SendPacket(protocol);
			}
			else
			{
				ServerSyncManager.instance.PacketErrorOccured(protocol);
			}
		});
	}
	
	public void LevelupBtnClicked()
	{
		// SetList is subscribed so the list shows the new level once the level-up window closes.
		LobbyGUIManager.instance.m_characterLevelUpPanel.windowCloseEvent += SetList;
		LobbyGUIManager.instance.OpenCharacterLevelUpPanel(m_infoItem.CharacterData);
	}
}
