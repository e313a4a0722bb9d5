/*
 * In-game quest banner that lists the stage's clear conditions and waits for its open animation.
 * On a mouse press it closes, and it starts the game once the close tweens and the animation have
 * finished. OpenGameQuestPanel resets and fills the condition slots. Update then moves through
 * three phases held in isActive and isFinished: opening, waiting for input, and closing.
 */
using UnityEngine;
using MibeRex;

namespace MibeRex
{
    public class GUIGameQuestCtrl : MonoBehaviour
    {
        public UILabel m_gameQuestText;

        private GameStageData m_gameStageData;

        public Animator m_animator;
        public GUIClearConditionCtrl[] m_guiClearConditionCtrl;
        public GUIClearConditionCtrl m_guiBossClearConditionCtrl;
        public UIGrid m_grid;

        /// <summary>
        /// isActive becomes true when the open animation ends; isFinished becomes true on the press
        /// that starts closing.
        /// </summary>
        private bool isActive;
        private bool isFinished;

        void Awake()
        {
        }

        public void OpenGameQuestPanel(GameStageData gameStageData, GameCondition gameCondition)
        {
            // Null slots are skipped here and in the later loops.
            for (int i = 0; i < m_guiClearConditionCtrl.Length; i++)
            {
                if (m_guiClearConditionCtrl[i] == null)
                {
                    continue;
                }
                m_guiClearConditionCtrl[i].ClearSetting();
            }

            isActive = false;
            isFinished = false;
            m_gameStageData = gameStageData;
            // Falls back to the "stage1" data when no stage is given.
            if(m_gameStageData == null)
            {
                m_gameStageData = DataManager.instance.GameStage.GetStageData("stage1");
            }
            m_gameQuestText.text = DataManager.instance.String.Get(m_gameStageData.UIDescription);

            gameObject.SetActive(true);

            // conditionCount counts every displayable condition, even past the slot count;
            // clearConditionIndex counts only non-score ones. For example, [score, item, time]
            // gives the slots -1, 0 and 1, and conditionCount ends at 3.
            int conditionCount = 0;
            int clearConditionIndex = 0;
            for (int i = 0; i < gameCondition.gameClearConditions.Count; i++)
            {
                if (gameCondition.gameClearConditions[i] == null)
                {
                    continue;
                }
                if(gameCondition.gameClearConditions[i].CanShowClearConditionGUI())
                {
                    // Conditions beyond the available slots are still counted but not displayed.
                    if (conditionCount < m_guiClearConditionCtrl.Length)
                    {
                        if(gameCondition.gameClearConditions[i].Type == GAME_CLEAR_CONDITION.SCORE_REQUIRED)
                        {
                            // Score conditions get index -1 and do not advance
                            // clearConditionIndex.
                            m_guiClearConditionCtrl[conditionCount].Init(gameCondition.gameClearConditions[i], -1);
                        }
                        else
                        {
                            m_guiClearConditionCtrl[conditionCount].Init(gameCondition.gameClearConditions[i], clearConditionIndex);
                            clearConditionIndex++;
                        }
                        
                    }
                    conditionCount++;
                }
            }

            // Hides the unused slots; for example, 4 slots with 2 shown conditions hides slots 2
            // and 3. When conditionCount reaches the slot count, nothing is hidden.
            for (int i = conditionCount; i < m_guiClearConditionCtrl.Length; i++)
            {
                if (m_guiClearConditionCtrl[i] == null)
                {
                    continue;
                }
                m_guiClearConditionCtrl[i].gameObject.SetActive(false);
            }

            m_grid.Reposition();

            // The boss slot is hidden first and shown again only on boss stages, so it does not
            // linger from an earlier opening.
            m_guiBossClearConditionCtrl.gameObject.SetActive(false);
            if (XCSingleton<GameManager>.instance.isBossStage == true)
            {
                m_guiBossClearConditionCtrl.InitBossCondition();
                m_guiBossClearConditionCtrl.gameObject.SetActive(true);
            }
        }

        void OnClose()
        {
        }

        void Update()
        {
            // Closing phase: returns early while any visible slot, or the boss slot, is still
            // playing its tween.
            if (isFinished == true)
            {
                for (int i = 0; i < m_guiClearConditionCtrl.Length; i++)
                {
                    if (m_guiClearConditionCtrl[i] == null)
                    {
                        continue;
                    }
                    if (m_guiClearConditionCtrl[i].gameObject.activeSelf == true && m_guiClearConditionCtrl[i].IsPlaying() == true)
                        return;
                }
                if (m_guiBossClearConditionCtrl.gameObject.activeSelf && m_guiBossClearConditionCtrl.IsPlaying())
                {
                    return;
                }

                // normalizedTime of 1 or more means the close animation has played through once;
                // only then does the game start and the banner hide.
                if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                {
                    XCSingleton<GameManager>.instance.StartGame();
                    gameObject.SetActive(false);
                }
            }
            else
            {
                if(isActive == false)
                {
                    // Opening phase: input is ignored until the open animation has completed once.
                    if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                    {
                        isActive = true;
                    }
                }
                else
                {
                    // GetMouseButton is true while the primary button is held, not only on the
                    // first press.
                    if (Input.GetMouseButton(0) == true)
                    {
                        // The close animation and the slot tweens start together; setting
                        // isFinished keeps this branch from running again.
                        m_animator.Play("game_start_quest_close");
                        for (int i = 0; i < m_guiClearConditionCtrl.Length; i++)
                        {
                            if (m_guiClearConditionCtrl[i] == null)
                            {
                                continue;
                            }
                            if (m_guiClearConditionCtrl[i].gameObject.activeSelf == true)
                            {
                                m_guiClearConditionCtrl[i].PlayTweenPosition();
                            }
                        }

                        if (m_guiBossClearConditionCtrl.gameObject.activeSelf == true)
                        {
                            m_guiBossClearConditionCtrl.PlayTweenPosition();
                        }

                        isFinished = true;
                    }
                }
            }
        }
    }
}
