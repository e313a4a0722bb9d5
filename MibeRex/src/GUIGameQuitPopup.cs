/*
 * Shows a confirmation popup for leaving or retrying a stage. It switches between the story and
 * bonus layouts according to the current stage type, and fills the title and both descriptions
 * from the string table. The caller passes a callback that runs only when the player confirms;
 * cancelling just hides the popup. OpenGameQuitPopup has to run before OnOK, because OnOK invokes
 * the callback it stored.
 */
using System;
using MibeRex;
using UnityEngine;

public class GUIGameQuitPopup : MonoBehaviour
{
    #region public typedef
    public delegate void OnOKDelegate();
    #endregion

    #region private variable
    OnOKDelegate m_okDelegate;
    #endregion

    #region ui variable
    public UILabel m_titleLabel;
    public UILabel m_descLabelNormal;
    public UILabel m_descLabelBonus;
    public GameObject m_storyMode;
    public GameObject m_bonusMode;
    #endregion


    #region ui function
    public void OpenGameQuitPopup(OnOKDelegate del, bool retry = false)
    {
        // If the stage type is neither normal nor bonus, both layout objects keep whatever active
        // state they already had.
        if (MibeRex.GameManager.gameStageData.Type == GameStageData.STAGE_TYPE.ST_NORMAL)
        {
            m_storyMode.SetActive(true);
            m_bonusMode.SetActive(false);
        }
        else if (MibeRex.GameManager.gameStageData.Type == GameStageData.STAGE_TYPE.ST_BONUS)
        {
            m_storyMode.SetActive(false);
            m_bonusMode.SetActive(true);
        }
        if (retry)
        {
            m_titleLabel.text = DataManager.instance.String.Get("ui_ingame_retry_title");
            m_descLabelNormal.text = DataManager.instance.String.Get("ui_ingame_retry_desc");
            m_descLabelBonus.text = DataManager.instance.String.Get("ui_ingame_retry_desc");
        }
        else
        {
            m_titleLabel.text = DataManager.instance.String.Get("ui_ingame_exit_title");
            m_descLabelNormal.text = DataManager.instance.String.Get("ui_ingame_exit_desc");
            m_descLabelBonus.text = DataManager.instance.String.Get("ui_ingame_exit_desc");
        }
        // This replaces any earlier callback. OnOK invokes it directly, so callers are expected to
        // pass a non-null delegate.
        m_okDelegate = del;
        gameObject.SetActive(true);
    }

    public void OnOK()
    {
        // The callback runs before the popup hides, so it still sees this popup active.
        m_okDelegate();
        gameObject.SetActive(false);
    }

    
    public void OnCancel()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
