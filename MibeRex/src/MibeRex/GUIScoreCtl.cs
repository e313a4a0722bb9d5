/*
 * Every frame, rewrites a Unity UI Text with "Score : " followed by GameManager's current score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MibeRex
{
    public class GUIScoreCtl : MonoBehaviour
    {
        public Text m_scoreText;

        void Start()
        {
        }

        void Update()
        {
            m_scoreText.text = "Score : " + XCSingleton<GameManager>.instance.Score;
        }
    }
}
