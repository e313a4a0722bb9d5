/*
 * Shows a score gauge with three star thresholds. Start takes the stage data, falling back to
 * "stage1" when GameManager.gameStageData is null, sets the gauge maximum to 110% of the
 * three-star score, and positions the three rank objects along the bar. Update sets the slider
 * from the live score and activates a marker for each star earned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


namespace MibeRex
{
    public class GUIScoreCtrl : MonoBehaviour
    {
        /// <summary>
        /// Serializable, so the ranges in m_gaugeValue can be edited in the inspector.
        /// </summary>
        [System.Serializable]
        public struct GaugeRange
        {
            public float Start;
            public float End;

            public GaugeRange(float start, float end)
            {
                Start = start;
                End = end;
            }
        }

        public GameObject[] m_rankObject;
        public GameObject[] m_scoreLevelMarker;
        public UISlider m_scoreGauge;

        public GaugeRange[] m_gaugeValue = new GaugeRange[]
        {
                new GaugeRange(0.451f, 0.506f),
                new GaugeRange(0.536f, 0.602f),
                new GaugeRange(0.638f, 0.693f),
        };

        private int m_maxValue;
        GameStageData m_gameStageData;

        void Start()
        {
            m_gameStageData = GameManager.gameStageData;
            if(m_gameStageData == null)
            {
                m_gameStageData = DataManager.instance.GameStage.GetStageData("stage1");
            }

            // For example, a three-star score of 1000 gives a maximum of 1100, which places the
            // three-star mark at about 0.909 of the bar.
            m_maxValue = Mathf.FloorToInt(m_gameStageData.GetStarScore(3) * 1.1f);
            // Rank objects 0 to 2 are used for stars 1 to 3, so m_rankObject needs at least three
            // entries.
            SetRankObject(m_gameStageData.GetStarScore(1), m_rankObject[0]);
            SetRankObject(m_gameStageData.GetStarScore(2), m_rankObject[1]);
            SetRankObject(m_gameStageData.GetStarScore(3), m_rankObject[2]);
        }

        private void SetRankObject(int score, GameObject rankObject)
        {
            float scoreRatio = ((float)score / (float)m_maxValue);
            // Maps 0..1 onto 54..500 units, scaled by 0.26; e.g. scoreRatio 0.5 gives x = 0.26 *
            // 277 = 72.02.
            rankObject.transform.localPosition = new Vector3(0.26f * (446 * scoreRatio + 54), 0);
        }

        void Update()
        {
            int score = XCSingleton<GameManager>.instance.Score;
            // For example, a score of 550 against a maximum of 1100 sets the slider to 0.5.
            m_scoreGauge.sliderValue = (float)score / m_maxValue;
            int starCount = m_gameStageData.GetStar(score);
            // Markers are only switched on here and never off, so m_scoreLevelMarker needs as many
            // entries as GetStar can return.
            for (var i = 0; i < starCount; i++)
            {
                m_scoreLevelMarker[i].SetActive(true);
            }
        }
    }
}
