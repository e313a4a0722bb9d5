/*
 * Test console that jumps the save state to a chosen stage. It clears network data, records clear
 * data up to the target stage, sets the next game stage, reloads the stage map for the source
 * stage's theme, resets the tutorial and closes. Opening pauses the game with Time.timeScale 0,
 * and the tweens ignore time scale so they still animate. Closing restores 1 when the reverse
 * tweens finish, and OnDestroy restores it too.
 */
using UnityEngine;
using System.Collections;

public class GUITestConsole : MonoBehaviour {
	UITweener[] m_tweens;
    public bool IsOpen { get; protected set; }

    public UILabel m_fromLabel;
    public UILabel m_toLabel;

    // Use this for initialization
    void Awake() {
        // Tweens are cached before the object is deactivated, because on an inactive object this
        // call would find none.
        m_tweens = GetComponentsInChildren<UITweener>();
        gameObject.SetActive(false);
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
 	
    public void OpenPanel() {
        IsOpen = true;
        foreach (UITweener ut in m_tweens) {
			ut.ignoreTimeScale = true;
			ut.PlayForward();
		}
		Time.timeScale = 0f;
	}
	
	public void ClosePanel() {
        IsOpen = false;
        foreach (UITweener ut in m_tweens) {
			ut.ignoreTimeScale = true;
			ut.PlayReverse();
			ut.AddOnFinished(OnFinishClosePanel);
		}
	}

	public void OnFinishClosePanel() {
		Time.timeScale = 1f;
    }

    void OnDestroy() {
        Time.timeScale = 1f;
    }

    public void OnRefreshButton() {
        // Both stage names must be filled before a refresh starts.
        if (string.IsNullOrEmpty(m_fromLabel.text) ||
            string.IsNullOrEmpty(m_toLabel.text)
            ) {
            return;
        }
        StartCoroutine(OnRefresh());
    }

    IEnumerator OnRefresh() {
        PlayerPrefsData.ClearAllNetworkData();

        XCSingleton<UserDataManager>.instance.StageClearData.
            AddStageInfoForTest(m_toLabel.text, m_fromLabel.text == m_toLabel.text);

        MibeRex.GameManager.nextGameStageData = DataManager.instance.GameStage.GetStageData(m_toLabel.text);

        // Different names turn on the stage map test mode, so the map opens with a move from the
        // source stage to the target.
        if (m_fromLabel.text != m_toLabel.text) {
            GUIStageMapCtrl.s_testStageMapMode = true;
            GUIStageMapCtrl.s_testFromStageName = m_fromLabel.text;
            GUIStageMapCtrl.s_testToStageName = m_toLabel.text;
            GUIStageMapCtrl.PlayOpen = true;
        }

        GameStageData stageData = DataManager.instance.GameStage.GetStageData(
            m_fromLabel.text
        );

        XCSingleton<LobbyGUIManager>.instance.ClearPortalIndex();
        XCSingleton<LobbyGUIManager>.instance.ChangeGUIStageMapCtrl(
            stageData.Theme, false, false
        );
        // Waits until the lobby manager has a stage map controller again before resetting the
        // tutorial.
        while(XCSingleton<LobbyGUIManager>.instance.CurrentStageMapCtrl == null) {
            yield return null;
        }

        XCSingleton<MibeRex.GUITutorial.GUITutorialManager>.instance.TestReset();

        ClosePanel();
    }
}
