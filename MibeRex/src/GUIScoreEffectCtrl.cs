/*
 * Plays a "+score" popup by running this object's UITweener. OnFinishEffect is registered in Start
 * as the tween's finish callback, and it disables the tween and hides the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MibeRex;


public class GUIScoreEffectCtrl : MonoBehaviour
{
    private UITweener m_uiTweener;
    public GameObject m_plusScore;
    public UILabel m_plusScoretext;

    void Start()
    {
        m_uiTweener = GetComponent<UITweener>();
        m_uiTweener.AddOnFinished(OnFinishEffect);
    }

    void Update()
    {
    }

    public void PlayScoreEffect(int plusScore)
    {
        // A tween that is still running is not reset, so a new score during the effect only
        // changes the text.
        if (!m_uiTweener.enabled)
        {
            m_uiTweener.ResetToBeginning();
        }
        m_uiTweener.enabled = true;
        m_uiTweener.PlayForward();

        m_plusScore.SetActive(true);

        m_plusScoretext.text = "+" + plusScore;
    }

    public void OnFinishEffect()
    {
        m_uiTweener.enabled = false;
        m_plusScore.SetActive(false);
    }
}
