/*
 * Shows a yes/no dialog and reports the clicked button to windowBtnEvent subscribers. Callers
 * subscribe, then call OpenPanel. A click invokes the handlers with the button index and clears
 * them, and the panel stays visible until ClosePanel is called.
 */
using System;
using UnityEngine;

public class GUIYesOrNoPanel : MonoBehaviour
{
    public delegate void WindowBtnEvent(GUIYesOrNoPanel panel, int index);

    public enum ButtonIndex
    {
        NO = 0,
        YES = 1
    }

    /// <summary>
    /// Handlers receive 0 for No and 1 for Yes, the ButtonIndex values.
    /// </summary>
    public event GUIYesOrNoPanel.WindowBtnEvent windowBtnEvent;

    public static GUIYesOrNoPanel instance
    {
        get
        {
            if (GUIYesOrNoPanel.s_instance == null)
            {
                UIRoot uIRoot = UnityEngine.Object.FindObjectOfType<UIRoot>();
                // Passing true also searches disabled objects, so the panel is found even before
                // its Awake has registered it.
                GUIYesOrNoPanel.s_instance = uIRoot.GetComponentInChildren<GUIYesOrNoPanel>(true);
            }
            return GUIYesOrNoPanel.s_instance;
        }
    }

    private void Awake()
    {
        GUIYesOrNoPanel.s_instance = this;
    }

    private void OnDestroy()
    {
        GUIYesOrNoPanel.s_instance = null;
    }

    public void OpenPanel(string title, string text, string no, string yes)
    {
        base.gameObject.SetActive(true);
        this.m_titleLabel.text = title;
        this.m_textLabel.text = text;
        this.m_noBtnLabel.text = no;
        this.m_yesBtnLabel.text = yes;
    }

    public void ClosePanel()
    {
        base.gameObject.SetActive(false);
    }

    public void NoBtnClicked()
    {
        if (this.windowBtnEvent != null)
        {
            this.windowBtnEvent(this, (int)ButtonIndex.NO);
        }
        // Clearing after the call makes each subscription fire once, so the next dialog needs
        // fresh handlers.
        this.windowBtnEvent = null;
    }

    public void YesBtnClicked()
    {
        if (this.windowBtnEvent != null)
        {
            this.windowBtnEvent(this, (int)ButtonIndex.YES);
        }
        this.windowBtnEvent = null;
    }

    public static GUIYesOrNoPanel s_instance;

    public UILabel m_titleLabel;

    public UILabel m_textLabel;

    public UILabel m_noBtnLabel;

    public UILabel m_yesBtnLabel;
}
