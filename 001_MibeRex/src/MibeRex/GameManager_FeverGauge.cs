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
