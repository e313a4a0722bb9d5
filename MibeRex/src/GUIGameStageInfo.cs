/*
 * Stage information screen that records the chosen stage and forwards booster purchases to a buy
 * panel. On game start it hands the stage and boosters to the game manager and records the start
 * with the user data manager. It then sends a start packet once the session is checked, and loads
 * the game scene. Both child controllers are bound to this object in Awake, so their calls come
 * back here.
 */
using UnityEngine;
using c2s;
using MibeRex;

public class GUIGameStageInfo : MonoBehaviour, StageInfoInterface, BoosterBuyInterface
{
    private GameStageData m_currentStageData;

    // GUI
    public GUIStageInfoCtrl m_normalGUIStageInfoCtrl;
    public GUIBuyBoosterCtrl m_buyBoosterCtrl;
    // Use this for initialization
    void Awake()
    {
        m_normalGUIStageInfoCtrl.Init(this);
        m_buyBoosterCtrl.Init(this);
    }

    /// <summary>
    /// Must be called before GameStart, which reads m_currentStageData.
    /// </summary>
    public void OpenStageInfoPanel(GameStageData stageData)
    {
        m_currentStageData = stageData;

        m_normalGUIStageInfoCtrl.OpenStageInfoPanel(stageData);
    }
    #region implements StageInfoInterface

    public void OpenBoosterBuy(BoosterData boosterData)
    {
        m_buyBoosterCtrl.OpenBoosterBuyPanel(boosterData);
    }

    public void GameStart(BoosterData[] boosterList, int playGold)
    {
        MibeRex.GameManager.gameStageData = m_currentStageData;
        MibeRex.GameManager.stageName = m_currentStageData.StageDataName;
        MibeRex.GameManager.readyBoosters = boosterList;
        // 시작 패킷.

        StageStart.StageStartInfo startInfo = new StageStart.StageStartInfo();
        startInfo.stage_id = m_currentStageData.ID;
        startInfo.start_time = XCSingleton<TimeManager>.instance.CurUnixTime;
        foreach(BoosterData data in boosterList)
        {
            startInfo.used_booster.Add(data.ID);
        }
        startInfo.play_gold = playGold;

        XCSingleton<UserDataManager>.instance.OnStageStart(startInfo);
        XCSingleton<UserDataManager>.instance.OnStageStartLocal(startInfo);

        // The scene load below does not wait for this callback. If the session check fails, the
        // packet goes to the sync manager's error path instead of being sent.
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession(delegate(bool success)
        {
            StageStart stageStart = new StageStart();
            stageStart.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            stageStart.infos.Add(startInfo);

            if (success == true)
                XCSingleton<NetworkManager>.instance.SendPacket(stageStart);
            else
                XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(stageStart);
        });

        // LoadLevel stores the scene name and switches to the "Loading" scene, which then loads
        // "MibeRex" asynchronously.
        GUILoadingCtrl.LoadLevel("MibeRex");
    }

    /// <summary>
    /// Empty body: closing needs no action from this screen.
    /// </summary>
    public void ClosePanel()
    {
    }

    #endregion
}
