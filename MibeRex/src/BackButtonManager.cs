/*
 * Handles the back key, read as Escape, every frame. Nothing happens while either tutorial is
 * playing. When any GUIBackbuttonCtrl is registered, the press goes to the one added last, so
 * callers that add and remove receivers use the list as a stack. Otherwise the press opens the
 * quit panel or pauses the game. OnYes, OnNo and OnMoreGames act as the quit panel's button
 * handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using MibeRex.GameTutorial;
using MibeRex.GUITutorial;

public class BackButtonManager : XCSingleton<BackButtonManager>
{
    public bool m_isOpenPause = false;
    public TutorialManager m_gameTutorialManager = null;
    public GUITutorialManager m_guiTutorialManager = null;
    public GameObject m_gameQuitPanel = null;

    public List<GUIBackbuttonCtrl> m_objectReciever = new List<GUIBackbuttonCtrl>();

    public void AddObjectReceiver(GUIBackbuttonCtrl ctrl)
    {
        m_objectReciever.Add(ctrl);
    }

    public void RemoveObjectReceiver(GUIBackbuttonCtrl ctrl)
    {
        m_objectReciever.Remove(ctrl);
    }

    public void Update()
    {
        if (m_gameTutorialManager != null)
        {
            if (m_gameTutorialManager.IsPlaying == true)
            {
                return;
            }            
        }

        if (m_guiTutorialManager != null)
        {
            if (m_guiTutorialManager.IsPlayingSequence == true)
            {
                return;
            }
        }

        // back key call function
        if (m_objectReciever.Count == 0)
        {
            // 세팅된 탭 or 팝업이 없을 때만 종료창 열리도록
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // With m_isOpenPause set, the back key pauses a running game and opens the quit
                // panel only after the game has ended.
                if (m_isOpenPause == true)
                {                    
                    if (MibeRex.GameManager.instance.IsGameEnd == true)
                    {
                        m_gameQuitPanel.SetActive(true);
                        m_gameQuitPanel.SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        MibeRex.GameManager.instance.Pause();
                    }
                }
                else
                {
                    m_gameQuitPanel.SetActive(true);
                    m_gameQuitPanel.SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else 
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Only the topmost receiver is notified, and it is not removed from the list here.
                m_objectReciever[m_objectReciever.Count-1].OnSendMessage();
            }
        }

    }	

    public void OnYes()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        Application.Quit();
    }

    public void OnNo()
    {
        m_gameQuitPanel.SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }

    public void OnMoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }
}
