/*
 * Exposes the current character row and game condition, and forwards the per-frame condition
 * update to GameCondition only while the game has not ended; Update calls it at the end of every
 * frame that passes its early returns.
 */
using UnityEngine;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region gamecondition_function
        public Google2u.ClientCharacterDataRow CurrentCharacterData
        {
            get
            {
                return m_currentCharacterData;
            }
        }

        public GameCondition gameCondition
        {
            get
            {
                return m_gameCondition;
            }
        }

        public void UpdateGameCondition()
        {
            if (m_isGameEnd)
            {
                return;
            }
            m_gameCondition.UpdateGameCondition();
        }
        public bool IsGameEnd { get { return m_isGameEnd; } }

        #endregion
    }
}
