/*
 * Shows the portrait of the equipped character card on a lobby button and opens the character
 * panel when it is clicked. Awake caches the equipped card ID and draws it; if an open-condition
 * stage key is set, the button stays visible only when the stage after that one is open. Update
 * polls the equipped ID every frame, redraws when it changes, and toggles the new-card icon.
 */
using System;

using UnityEngine;
using Google2u;

public class GUICharacterBtnCtrl : MonoBehaviour
{
	public UITexture m_texture;

	/// <summary>
	/// Last equipped ID drawn; Update compares against it so the texture reloads only when the
	/// selection changes.
	/// </summary>
	int m_equippedCard;

	CharacterData m_characterData;

	public String m_openConditionParam;

	public GameObject m_newIcon;

	void Awake()
	{
		m_equippedCard = XCSingleton<UserDataManager>.instance.UserData.EquippedCard;
		SetInfo();


		if (!String.IsNullOrEmpty(m_openConditionParam))
		{
			GameStageData beforeStageData = DataManager.instance.GameStage.GetStageData(m_openConditionParam);

			if ( XCSingleton<UserDataManager>.instance.IsStageOpen(beforeStageData.NextStage))
			{
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}

	void Update()
	{
		if (m_equippedCard != XCSingleton<UserDataManager>.instance.UserData.EquippedCard)
		{
			m_equippedCard = XCSingleton<UserDataManager>.instance.UserData.EquippedCard;
			SetInfo();
		}

		if (PlayerPrefsData.IsExistNewCharacterCard())
		{
			m_newIcon.SetActive(true);
		}
		else
		{
			m_newIcon.SetActive(false);
		}

	}

	void SetInfo()
	{
		// An ID of 0 means no card is equipped, so the portrait is hidden instead of looked up.
		if (m_equippedCard == 0)
		{
			m_texture.enabled = false;
		}
		else
		{
			m_characterData = DataManager.instance.Character.GetCharacterData(m_equippedCard);

			ClientCharacterDataRow card = ClientCharacterData.Instance.GetRow(m_characterData.InternalName);
			
			m_texture.enabled = true;

			
			m_texture.mainTexture = (Texture)Resources.Load("MibeRex/Images/Card/" + card._CharacterPortraitImageName, typeof(Texture));
		}
	}

	public void BtnClicked()
	{
		XCSingleton<LobbyGUIManager>.instance.OpenCharacterPanel();
	}
}
