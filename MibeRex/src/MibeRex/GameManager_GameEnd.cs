/*
 * Runs the end of a stage. GameClear and GameOver each set m_isGameEnd, so whichever comes first
 * wins and the other returns at once. GameClear enters WAITFOREND and starts
 * GameClearLastMatching, which turns leftover turns into block effects or points and then hands
 * the board to DELETEDECISION. From there Update detonates the leftover specials and resolves
 * remaining matches before starting GameClearFinish. GameOver goes straight to GAMEEND and starts
 * OnGameOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region Ending_Member
        /// <summary>
        /// The turn-text punch. GameClearLastMatching enables it on the first countdown step, and
        /// PunchingTurnText replays it.
        /// </summary>
        public Animator m_gameClearLastMatchingAnimator;
        public ParticleSystem m_addTrunParticle;

        /// <summary>
        /// Set by GameClear or GameOver, and cleared only by Continue.
        /// </summary>
        private bool m_isGameEnd = false;
        /// <summary>
        /// Grows with frame time in OnDeleteBlock while the game has ended, and resets each time a
        /// special is detonated.
        /// </summary>
        private float m_removeSpecialBlockTime = 0f;
        /// <summary>
        /// Set once in GameClear and read by GameClearLastMatching as its number of countdown
        /// steps.
        /// </summary>
        private int m_remainTurn;

        #endregion
        #region Ending_Func
        private void StopAllBGM()
        {
            XCSingleton<SoundManager>.instance.StopSoundClip("bgm_ingame_normal");
            XCSingleton<SoundManager>.instance.StopSoundClip("bgm_ingame_warning");
            XCSingleton<SoundManager>.instance.StopSoundClip("bgm_ingame_boss");
        }

        /// <summary>
        /// Runs only once. The remaining turns are recorded before entering WAITFOREND, then played
        /// out by GameClearLastMatching.
        /// </summary>
        public void GameClear()
        {
            if (m_isGameEnd == true)
            {
                return;
            }

            m_isGameEnd = true;
            XCSingleton<GameGUIManager>.instance.UpdateGameOverNumberText();
            // Captured here, so the RemoveTurn calls made during the countdown do not change the
            // number of steps.
            m_remainTurn = m_gameCondition.GetGameClearRemainTurn();
            // Update has no branch for WAITFOREND, so the board holds still until the coroutine
            // sets DELETEDECISION.
            this.ChangeGamePhase(GAME_PHASE.WAITFOREND);

            XCSingleton<GameGUIManager>.instance.m_backgroundController.m_backgroundObject.StartSkyAnimator();
            XCSingleton<GameGUIManager>.instance.HideGUIGameClearEffect();
            StopAllBGM();
            XCSingleton<SoundManager>.instance.PlaySoundClip("stage_complete", string.Empty, false);

            StartCoroutine(GameClearLastMatching());
        }

        /// <summary>
        /// For each remaining turn, one distinct normal block gets a turn effect, or 225 points are
        /// added when none are left. One turn is removed every 0.2 seconds, so 10 turns take 2
        /// seconds.
        /// </summary>
        IEnumerator GameClearLastMatching()
        {
            yield return new WaitForSeconds(1f);
            XCSingleton<SoundManager>.instance.PlaySoundClip("game_clear", string.Empty, false);
            XCSingleton<GameGUIManager>.instance.OpenGameClearEffectPanel();
            yield return new WaitForSeconds(1f);
            // Collected after the two one-second waits, from the board as it stands at that
            // moment.
            List<BlockController> normalBlocks = new List<BlockController>();
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    continue;
                }

                if (m_block_middle[i].IsNormalBlock)
                {
                    normalBlocks.Add(m_block_middle[i]);
                }
            }
            List<GUITurnMovingEffect> guiTurnMovingEffects = new List<GUITurnMovingEffect>();
            for (int i = 0; i < m_remainTurn; i++)
            {
                if (normalBlocks.Count == 0)
                {
                    // Example: 6 remaining turns with 4 normal blocks give 4 turn effects and 2 ×
                    // 225 = 450 points.
                    AddScore(225);
                }
                else
                {
                    BlockController block = normalBlocks[Random.Range(0, normalBlocks.Count)];
                    normalBlocks.Remove(block);
                    GUITurnMovingEffect guiTurnMovingEffect = NGUITools.AddChild(XCSingleton<GameGUIManager>.instance.gameObject, XCSingleton<XCObjectPool>.instance.GetPrefab(string.Empty, "TurnMovingEffect")).GetComponent<GUITurnMovingEffect>();
                    guiTurnMovingEffect.Init(null, block, true);
                    guiTurnMovingEffects.Add(guiTurnMovingEffect);
                }

                // Each step takes one turn off the condition's count.
                m_gameCondition.RemoveTurn(1);
                // The animator and particles are started once. Later steps only replay the punch.
                if (!m_gameClearLastMatchingAnimator.isActiveAndEnabled)
                {
                    m_gameClearLastMatchingAnimator.enabled = true;
                    if (!m_addTrunParticle.isPlaying)
                    {
                        m_addTrunParticle.Play();
                    }
                }
                PunchingTurnText();
                yield return new WaitForSeconds(0.2f);
            }
            // Waits until every turn effect has completed.
            for (int i = 0; i < guiTurnMovingEffects.Count; i++)
            {
                if (guiTurnMovingEffects == null)
                {
                    continue;
                }
                while (true)
                {
                    // Effects are awaited one after another. An effect that already finished ends
                    // its wait at once.
                    if (guiTurnMovingEffects[i].IsComplete)
                    {
                        break;
                    }
                    yield return null;
                }
            }
            // Preset to the duration so that OnDeleteBlock detonates the first special on its
            // first frame.
            m_removeSpecialBlockTime = m_removeSpecialBlockDuration;
            this.ChangeGamePhase(GAME_PHASE.DELETEDECISION);
        }

        /// <summary>
        /// Offers at most one booster, not an in-game one, unlocked by clearing this stage. It then
        /// waits for the observers before opening the clear panel.
        /// </summary>
        IEnumerator GameClearFinish()
        {
            XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.GAME_CLEAR);
            XCSingleton<GameGUIManager>.instance.CreateFinishObject();
            yield return new WaitForSeconds(2f);
            XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.GAME_CLEAR, 1);
            XCSingleton<GameGUIManager>.instance.EndFinishObject();
            // The board waits 3.5 seconds in all before the booster check.
            yield return new WaitForSeconds(1.5f);
            foreach (var item in DataManager.instance.Booster.GetBoosterList())
            {
                bool isAvailable = false;
                if (item.Type == BoosterData.TYPE.BT_INGAME)
                {
                    continue;
                }
                for (int i = 0; i < item.OpenConditions.Length; i++)
                {
                    if (item.OpenConditions[i].Type == BoosterData.OpenCondition.Type_e.STAGE_COMPLETE)
                    {
                        // The condition's Param is compared with this stage's internal name.
                        if (item.OpenConditions[i].Param == gameStageData.InternalName)
                        {
                            XCSingleton<GameGUIManager>.instance.ShowGetBoosterInfo(item);
                            isAvailable = true;
                            break;
                        }
                    }
                }
                if (isAvailable == true)
                {
                    break;
                }
            }
        
            // Polled once per frame until the observers allow the clear panel to open.
            while (!XCSingleton<ObserverManager>.instance.OnUpdateGameClear())
            {
                yield return null;
            }
            OpenGameClearPanel();
        }

        public void PunchingTurnText(bool isAddTurnEffect = false)
        {
            m_gameClearLastMatchingAnimator.Play(0);
            if (isAddTurnEffect)
            {
                m_addTrunParticle.Clear();
                m_addTrunParticle.Play();
            }
        }

        /// <summary>
        /// Weighted pick out of 100 entries: cross 15, column 30, row 30, bomb 25.
        /// </summary>
        public void CreateRandomSpecialBlock(CellIndex2 cellIdx)
        {
            List<SPECIAL_BLOCK_TYPE> specialBlockProbs = new List<SPECIAL_BLOCK_TYPE>();
            for (int i = 0; i < 15; i++)
            {
                specialBlockProbs.Add(SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB);
            }
            for (int i = 0; i < 30; i++)
            {
                specialBlockProbs.Add(SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB);
            }
            for (int i = 0; i < 30; i++)
            {
                specialBlockProbs.Add(SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB);
            }
            for (int i = 0; i < 25; i++)
            {
                // The list is filled in order: entries 0 to 14 are cross, 15 to 44 column, 45 to
                // 74 row, and 75 to 99 bomb.
                specialBlockProbs.Add(SPECIAL_BLOCK_TYPE.BLOCK_BOMB);
            }

            // The colour is drawn from RespawnBlockTypes, or from any of the seven colours when
            // that list is empty.
            BLOCK_TYPE blockType = BLOCK_TYPE.BLOCK_1;
            if (m_currentStageData.RespawnBlockTypes.Count != 0)
            {
                blockType = m_currentStageData.RespawnBlockTypes[Random.Range(0, m_currentStageData.RespawnBlockTypes.Count)];
            }
            else
            {
                blockType = (BLOCK_TYPE)Random.Range(0, (int)BLOCK_TYPE.BLOCK_TYPE_MAX);
            }

            // Registered through CreateBlock, which replaces the slot in the data's layer unless a
            // multi-cell block holds it. Any old block is not removed here.
            CreateBlock(XCSingleton<ResourceManager>.instance.GetSpecialBlockData(blockType, specialBlockProbs[Random.Range(0, specialBlockProbs.Count)]), cellIdx, null);
        }

        /// <summary>
        /// Runs only once. Update has no handling for GAMEEND, so the board stops advancing.
        /// </summary>
        public void GameOver()
        {
            if (m_isGameEnd == true)
            {
                return;
            }

            m_isGameEnd = true;
            XCSingleton<GameGUIManager>.instance.UpdateGameOverNumberText();
            // Skips WAITFOREND and the countdown, so no remaining turns are converted.
            this.ChangeGamePhase(GAME_PHASE.GAMEEND);
            XCSingleton<GameGUIManager>.instance.HideGUIGameClearEffect();
            StartCoroutine(OnGameOver());
        }
        #endregion
    }
}
