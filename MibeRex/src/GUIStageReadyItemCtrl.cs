/*
 * A booster slot on the stage-ready screen. It shows the icon, count, plus, free and lock marks. A
 * tap toggles the selection, which is kept in PlayerPrefs under "booster_" plus the booster's
 * internal name. Holding longer than 0.3 seconds shows a tooltip through GUIStageInfoCtrl instead
 * of toggling. Init must run first. SetStageInfoCtrl and GameStageInfo must be set before a press,
 * or before a select on an empty slot.
 */
using UnityEngine;

public class GUIStageReadyItemCtrl : MonoBehaviour 
{
    public UITexture m_itemTexture;
	public UITexture m_npcIconTexture;
    public UILabel m_itemNumber;
    public GameObject m_checkObject;
    public GameObject m_plusObject;

    public GameObject m_freeObject;
    public GameObject m_lockObject;

    public UISprite m_slotSprite;

    private BoosterData m_boosterData;
    private BoosterInfo m_boosterInfo;

    public BoosterData BoosterData
    {
        get { return m_boosterData; } 
    }

    public GUIGameStageInfo GameStageInfo
    {
        get;
        set;
    }

    private GUIStageInfoCtrl m_stageInfo;

    public void SetStageInfoCtrl(GUIStageInfoCtrl stageInfo)
    {
        m_stageInfo = stageInfo;
    }

    public void Init(BoosterData boosterData, bool isLockedStage)
    {
        m_boosterData = boosterData;
        m_boosterInfo = XCSingleton<UserDataManager>.instance.Booster.GetBoosterInfo(m_boosterData.InternalName);
		if( m_npcIconTexture != null )
			m_npcIconTexture.mainTexture = Resources.Load("MibeRex/BoosterIcon/" + boosterData.NpcIconName) as Texture;
        m_itemTexture.mainTexture = Resources.Load("MibeRex/BoosterIcon/" + boosterData.IconName) as Texture;

        m_itemNumber.gameObject.SetActive(false);
        m_checkObject.SetActive(false);
        m_plusObject.SetActive(false);

        m_isLocked = false;

        // && binds tighter than ||. The slot is locked when there is no info for a time-priced
        // booster, when the booster is not open, or when the stage is locked. Locked icons are
        // dimmed to 195/255 grey.
        if( m_boosterInfo == null && m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_TIME
            || (XCSingleton<UserDataManager>.instance.Booster.IsBoosterOpen(m_boosterData) == false || isLockedStage) )
        {
            m_lockObject.SetActive(true);
            m_itemTexture.color = new Color( 195.0f / 255.0f, 195.0f / 255.0f, 195.0f / 255.0f);
            m_isLocked = true;
        }
        else
        {
            m_lockObject.SetActive(false);
            m_itemTexture.color = new Color( 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
        }

        // The free badge shows only when a free booster is available and none are held.
        m_freeObject.SetActive(m_boosterInfo != null && m_boosterInfo.FreeBoosterAvailable && m_boosterInfo.Count == 0);

        // Unlocked slots show the count when the user owns some, otherwise a plus mark.
        if (m_isLocked == false)
        {
            if (m_boosterInfo != null && m_boosterInfo.Count > 0)
            {
                m_itemNumber.text = m_boosterInfo.Count.ToString();
                m_itemNumber.gameObject.SetActive(true);
            }
            else
            {
                m_plusObject.SetActive(true);
            }
        }

        if (XCSingleton<UserDataManager>.instance.Booster.IsBoosterOpen(m_boosterData) && m_isLocked == false)
        {
            // A saved selection is restored only while a count remains. Otherwise Unselect writes
            // 0 over it.
            bool isSelected = PlayerPrefs.GetInt("booster_" + m_boosterData.InternalName, 0) == 1 ? true : false;

            if (isSelected == true && m_boosterInfo != null && m_boosterInfo.Count > 0)
            {
                Select();
            }
            else
            {
                Unselect();
            }
        }
        else
        {
            // Locked or unopened boosters also go through Unselect, which clears any saved
            // selection.
            Unselect();
        }
    }

    private bool m_isSelected;

    public bool IsSelected
    {
        get { return m_isSelected; }
    }

    private bool m_isLocked;

    private void OnClick()
    {
        if(XCSingleton<UserDataManager>.instance.Booster.IsBoosterOpen(m_boosterData) == false)
        {
            return;
        }

        if (m_isLocked)
        {
            return;
        }

        // NGUI sends OnClick before the next Update resets this flag, so releasing a long press
        // does not toggle the slot.
        if (m_isLongPress)
        {
            return;
        }

        if (m_isSelected)
        {
            Unselect();
        }
        else
        {
            Select();
        }
    }

    private bool m_isPressed;
    private bool m_isLongPress;
    private float m_pressTimeCnt = 0;

    private void OnPress(bool isDown)
    {
        m_isPressed = isDown;

        if (isDown)
        {
            m_pressTimeCnt = 0;
        }
    }

    void Update()
    {
        if (m_isPressed)
        {
            m_pressTimeCnt += Time.deltaTime;
            
            // The tooltip opens once per press, after 0.3 seconds. It closes on the first Update
            // after release.
            if (m_isLongPress == false && m_pressTimeCnt > 0.3f)
            {
                m_isLongPress = true;
                m_stageInfo.ShowTooltip(this);
            }
        }
        else if (m_isLongPress)
        {
            m_isLongPress = false;
            m_stageInfo.HideTooltip();
        }
    }

    void Select()
    {
        // Selection needs an owned count. Without one, time-priced boosters open the NPC panel and
        // the others open the buy panel, and the slot stays unselected.
        if (m_boosterInfo != null && m_boosterInfo.Count > 0)
        {
            m_isSelected = true;
            m_checkObject.SetActive(true);
            m_itemNumber.gameObject.SetActive(false);
            m_slotSprite.spriteName = "item_slot2";
            PlayerPrefs.SetInt("booster_" + m_boosterData.InternalName, 1);
        }
        else
        {
			if (m_boosterData.PriceType == BoosterData.PRICE_TYPE.BPT_TIME)
            {
                XCSingleton<LobbyGUIManager>.instance.OpenNPCBoosterPanel(m_boosterData);
            }
            else
            {
                GameStageInfo.OpenBoosterBuy(m_boosterData);
            }
        }
    }

    void Unselect()
    {
        m_isSelected = false;
        m_checkObject.SetActive(false);
        m_slotSprite.spriteName = "item_slot";

        // Brings the count label back, which Select hid while the check mark was shown.
        if (m_boosterInfo != null && m_boosterInfo.Count > 0)
        {
            m_itemNumber.gameObject.SetActive(true);
        }

        PlayerPrefs.SetInt("booster_" + m_boosterData.InternalName, 0);
    }
}
