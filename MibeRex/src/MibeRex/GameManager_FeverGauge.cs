using UnityEngine;


namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region feverGauge_Func
        /// <summary>
        /// AddCombo calls this with the new combo count as value.
        /// </summary>
        public void AddFeverGauge(ADD_FEVER_GAUGE_TYPE type, int value)
        {
            if (m_feverPhase != FEVER_PHASE.FEVER_WAIT || m_isGameEnd)
                return;

            // Matches and combos are looked up in the tables; a damaged block gives its own value,
            // which may be negative and lower the gauge.
            int add = value;
            if (type == ADD_FEVER_GAUGE_TYPE.MATCH_BLOCK)
                add = s_matchBlock[Mathf.Clamp(value, 0, s_matchBlock.Length - 1)];
            else if (type == ADD_FEVER_GAUGE_TYPE.COMPLETE_COMBO)
                add = s_completeCombo[Mathf.Clamp(value, 0, s_completeCombo.Length - 1)];

            // While a boss blocks the gauge it does not rise.
            if (add > 0 && m_feverGaugeBlockingTurn > 0)
                return;

            m_feverGauge = Mathf.Clamp(m_feverGauge + add, 0, m_feverGaugeMax);
            if (m_feverGaugeMax > 0 && m_feverGauge >= m_feverGaugeMax)
            {
                // The fever runs from the next turn start for s_feverModeTurn turns (OnTurnStart).
                m_feverPhase = FEVER_PHASE.FEVER_PLAYING;
                m_feverModeTurn = 0;
                OpenHugTimeStartPanel();
            }
        }

        private int m_feverGaugeBlockingTurn;

        /// <summary>
        /// The gauge does not rise for the given number of turns (a boss skill).
        /// </summary>
        public void BlockFeverGauge(int turn)
        {
            m_feverGaugeBlockingTurn = Mathf.Max(m_feverGaugeBlockingTurn, turn);
        }

        public static int[] s_completeCombo = new int[]
        {
            2, 2, 3, 3, 4, 4, 5, 5, 5, 5
        };

        public static int[] s_matchBlock = new int[]
        {
            0, 0, 0, 0, 4, 6, 8, 10, 10, 10
        };
        #endregion
    }
}
