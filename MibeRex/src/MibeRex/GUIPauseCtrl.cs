/*
 * Pause menu handlers. The banner is shown while the menu is enabled and hidden when it is
 * disabled. Retry and ExitGame unpause the game, then open the quit popup with a callback, and
 * each callback reports a stage failure with its reason before retrying or exiting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MibeRex;

namespace MibeRex
{
    public class GUIPauseCtrl : MonoBehaviour
    {
        public GUIGameQuitPopup m_guiGameQuitPopup;

        void Start()
        {
        }

        void Update()
        {

        }

        public void OnEnable()
        {
            XCSingleton<SocialManager>.instance.ShowBanner();
        }

        public void OnDisable()
        {
            XCSingleton<SocialManager>.instance.HideBanner();
        }

        public void Unpause()
        {
            XCSingleton<GameManager>.instance.Unpause();
        }

        public void Retry()
        {
            // The game is unpaused before the confirmation popup opens, for both retry and exit.
            Unpause();
            m_guiGameQuitPopup.OpenGameQuitPopup(OnRetry, true);
        }

        public void OnRetry()
        {
            // The failure is reported with the PAUSE reason before the retry starts the stage
            // again.
            XCSingleton<GameManager>.instance.SendStageFailPacket((int)PlayFailType.PAUSE);
            XCSingleton<GameManager>.instance.Retry();
        }

        public void ExitGame()
        {
            Unpause();
            m_guiGameQuitPopup.OpenGameQuitPopup(OnExitGame, false);
        }

        public void OnExitGame()
        {
            XCSingleton<GameManager>.instance.SendStageFailPacket((int)PlayFailType.GIVE_UP);
            XCSingleton<GameManager>.instance.ExitGame();
        }
    }
}
