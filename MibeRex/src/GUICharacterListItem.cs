/*
 * Draws one character card: portrait, grade badge, level, card-count gauge, background and the new
 * and upgrade markers, built from the static character data and the player's card info.
 * SetCharacterData does all the drawing; a card the player doesn't own gets a dimmed portrait and
 * an empty gauge. The level-up panel also uses instances outside a list and calls SetCharacterData
 * again to refresh them. Clicks go to the GUICharacterPanel set through SetCharacterPanel, if one
 * is set.
 */
using UnityEngine;
using Google2u;

public class GUICharacterListItem : MonoBehaviour
{
	public UITexture m_characterTexture;
	public UILabel m_levelLabel;
	public UILabel m_dontHaveLabel;
	public GameObject[] m_gradeObjects;
	public UILabel m_expLabel;
	public UISlider m_expSlider;
	public UISprite m_backgroundSprite;
	public GameObject m_selectedObject;
	public GameObject m_upgradeAvailableObject;
	public GameObject m_newIcon;
	

	CharacterData m_characterData;
	public CharacterData CharacterData { get { return m_characterData; } }
	CharacterCardInfo m_characterInfo;

	GUICharacterPanel m_characterPanel;

	bool m_isListItem = true;

	public void SetCharacterPanel(GUICharacterPanel panel)
	{
		m_characterPanel = panel;
	}

	public void SetIsListItem(bool isListItem)
	{
		m_isListItem = isListItem;
	}

	public void SetCardBack()
	{
		m_backgroundSprite.spriteName = "card_back2";
	}

	public void SetCharacterData(CharacterData characterData)
	{
		m_characterData = characterData;

		// Renames the GameObject from the ID, e.g. ID 12 gives c_12.
		name = "c_" + m_characterData.ID;

		ClientCharacterDataRow card = ClientCharacterData.Instance.GetRow(characterData.InternalName);

		m_characterInfo = XCSingleton<UserDataManager>.instance.CharacterCard.GetCharacterInfo(characterData.InternalName);



		m_characterTexture.mainTexture = (Texture)Resources.Load("MibeRex/Images/Card/" + card._CharacterPortraitImageName, typeof(Texture));


		// Only the object at index Grade-1 is active, e.g. Grade 3 shows index 2. A grade outside
		// 1 to Length hides them all.
		for (int i = 0 ; i < m_gradeObjects.Length ; i++)
		{
			m_gradeObjects[i].SetActive(i == m_characterData.Grade - 1);
		}


		if (m_characterInfo == null)
		{
			// An unowned card's portrait is tinted black at about 39% opacity.
			m_characterTexture.color = new Color(0f, 0f, 0f, 0.39215687f);
			m_dontHaveLabel.gameObject.SetActive(true);
			m_levelLabel.gameObject.SetActive(false);

			// For an unowned card, the target shown is the Level field of the level-2 row, giving
			// "0/N".
			int nextCardTotalCount = DataManager.instance.CharacterLevel.GetLevelData(2).Level;

			m_expSlider.value = 0f;
			m_expLabel.text = "0/" + nextCardTotalCount.ToString();

			
			m_backgroundSprite.spriteName = "card_back";

			m_upgradeAvailableObject.SetActive(false);
		}
		else
		{
			m_characterTexture.color = Color.white;
			m_dontHaveLabel.gameObject.SetActive(false);
			m_levelLabel.gameObject.SetActive(true);

			m_levelLabel.text = "Lv " + m_characterInfo.Level.ToString();

			int nextCardTotalCount = m_characterInfo.GetNextLevelExp();
			
			// A requirement of 0 means there is no further level: the gauge is full, only the
			// count is shown, and the upgrade marker stays off.
			if (nextCardTotalCount == 0)
			{
				m_expSlider.value = 1f;
				m_expLabel.text = m_characterInfo.Num.ToString();
			}
			else
			{
				// e.g. 3 cards held of 5 needed gives 0.6 and "3/5".
				m_expSlider.value = (float)m_characterInfo.Num / (float)nextCardTotalCount;
				m_expLabel.text = m_characterInfo.Num.ToString() + "/" + nextCardTotalCount.ToString();
			}

			if (m_characterData.ID == XCSingleton<UserDataManager>.instance.UserData.EquippedCard)
			{
				m_backgroundSprite.spriteName = "card_back_equip";
			}
			else
			{
				m_backgroundSprite.spriteName = "card_back2";
			}



			// Once the held count reaches the requirement, the upgrade marker and the second gauge
			// sprite show. The cast expects the slider's foreground widget to be a UISprite.
			if (nextCardTotalCount != 0 && m_characterInfo.Num >= nextCardTotalCount)
			{
				m_upgradeAvailableObject.SetActive(true);
				( m_expSlider.foregroundWidget as UISprite ).spriteName = "card_gauge_2";
			}
			else
			{
				m_upgradeAvailableObject.SetActive(false);
				( m_expSlider.foregroundWidget as UISprite ).spriteName = "card_gauge_1";
			}
		}

		if (m_characterInfo != null && m_characterInfo.IsNew)
		{
			m_newIcon.SetActive(true);
		}
		else
		{
			m_newIcon.SetActive(false);
		}

	}

	public void SetNewDisable()
	{
		// Only clears the flag on the card info; the icon stays visible until SetCharacterData
		// runs again.
		if (m_characterInfo != null && m_characterInfo.IsNew)
		{
			m_characterInfo.IsNew = false;
		}
	}

	public void SetSelected(bool selected)
	{
		m_selectedObject.SetActive(selected);
	}

	public void BtnClicked()
	{
		if (null != m_characterPanel)
		{
			m_characterPanel.ListItemClicked(this);
		}
	}
}
