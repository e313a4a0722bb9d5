/*
 * Lobby button for the treasure box. It shows a countdown until the box can be opened and an
 * animated open state once the time is up. The button exists only after the stage named as the
 * treasure open stage is open, and the display refreshes every frame from the user's remaining
 * time.
 */
using UnityEngine;

public class GUITreasureBoxCtrl : MonoBehaviour {
    public UILabel m_timeLabel;
    public UISprite m_timeSprite;
    public UITweener m_backgroundTween;
    public GameObject m_effectObject;
    public GameObject m_newIcon;

    void Awake() {
        // A missing stage also hides the button.
        GameStageData stageData = DataManager.instance.GameStage.GetStageData(DataManager.instance.Common.TreasureOpenStage);
        if (stageData != null && XCSingleton<UserDataManager>.instance.IsStageOpen(stageData)) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {
        UpdateTimer();
    }

    void UpdateTimer() {
        long remainTime = XCSingleton<UserDataManager>.instance.UserData.TreasureOpenRemainTime;
        if(remainTime > 0) {
            // The remaining time is taken as ticks of 100 nanoseconds. Total hours are not wrapped
            // at 24, minutes are unpadded and seconds have two digits: 1 hour 5 minutes 7 seconds
            // shows "1:5:07", and 26 hours shows "26:0:00".
            System.TimeSpan span = new System.TimeSpan(remainTime);
            m_timeLabel.text = ((int)span.TotalHours) + ":" + span.Minutes + ":" + span.Seconds.ToString("D2");
            m_timeSprite.spriteName = "item_slot3";
            m_backgroundTween.enabled = false;
            // Resets the tween so it starts from its beginning when the box becomes openable.
            m_backgroundTween.ResetToBeginning();
            m_effectObject.SetActive(false);
            m_newIcon.SetActive(false);
        } else {
            m_timeLabel.text = DataManager.instance.String.Get("ui_treasure_open");
            m_timeSprite.spriteName = "item_slot2";
            m_backgroundTween.enabled = true;
            m_effectObject.SetActive(true);
            m_newIcon.SetActive(true);
        }
    }


    public void BtnClicked() {
        XCSingleton<LobbyGUIManager>.instance.OpenTreasureBoxPanel();
    }
}
