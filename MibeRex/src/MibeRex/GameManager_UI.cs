/*
 * Holds the scene's panel references and opens or closes the clear, pause and game-over views.
 * Pause is refused during a tutorial, while either shop panel is active, after game end, or while
 * blockPause is set.
 */
using UnityEngine;
using System.Collections;


namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region ui_member
        public GameObject m_hugTimeStartPanel;
        public UnityEngine.GameObject m_gameOverPanel;

        public GameObject m_gameClearPanel;

        public GameObject m_pauseButton;
        public GameObject m_pausePanel;

        #endregion
        #region pause_func
        public void OpenGameClearPanel()
        {
            m_gameClearPanel.SetActive(true);
        }

        /// <summary>
        /// Unity calls this with false when the app resumes, so the pause panel is offered on
        /// return.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus == false)
            {
                Pause();
            }
        }

        public void Pause()
        {
            if (XCSingleton<MibeRex.GameTutorial.TutorialManager>.instance.IsPlaying)
            {
                return;
            }

            if (GUICashShopPanel.instance != null && GUICashShopPanel.instance.isActiveAndEnabled)
            {
                return;
            }

            if (GUIGoldShopPanel.instance != null && GUIGoldShopPanel.instance.isActiveAndEnabled)
            {
                return;
            }

            if (m_isGameEnd)
                return;
            if (blockPause)
                return;

            m_pausePanel.SetActive(true);
        }

        public void Unpause()
        {
            m_pausePanel.SetActive(false);
        }
        #endregion
        #region Init_func
        /// <summary>
        /// Coroutine: plays the game-over animation and the boss's fail reaction, waits one second,
        /// then opens the game-over popup and plays the fail sound.
        /// </summary>
        private IEnumerator OnGameOver()
        {
            XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.GAME_OVER);

            if (m_bossController != null)
            {
                m_bossController.PlayStageFaield();
            }
            yield return new WaitForSeconds(1.0f);

            this.OpenGameOverPanel();
            XCSingleton<SoundManager>.instance.PlaySoundClip("stage_Fail", string.Empty, false);
        }
        #endregion
    }
}
