/*
 * One language button. Init links it to the parent control, hooks its click, and disables it when
 * its code is the current language. A click loads that language's strings at once and lets the
 * parent update every button.
 */
using UnityEngine;
using MibeRex;

public class GUILanguageListCtrl : MonoBehaviour
{
    private GUILanguageCtrl m_languageCtrl;
    public string languageCode;
    private UIButton m_uiButton;

    public void Init(GUILanguageCtrl languageCtrl)
    {
        m_languageCtrl = languageCtrl;
        m_uiButton = GetComponent<UIButton>();

        // Adds a click handler on each call, so calling Init twice would register it twice.
        m_uiButton.onClick.Add(new EventDelegate(this, "OnClick"));

        if (DataManager.instance.LanguageCode == languageCode)
        {
            On();
        }
        else
        {
            Off();
        }
    }

    void OnClick()
    {
        DataManager.instance.LoadStringData(languageCode);
        m_languageCtrl.OnListItem(this);
    }

    /// <summary>
    /// Disabled means selected: the current language's button cannot be pressed again.
    /// </summary>
    public void On()
    {
        m_uiButton.isEnabled = false;
    }

    public void Off()
    {
        m_uiButton.isEnabled = true;
    }
	// Use this for initialization
	void Start ()
    {
	}

    // Update is called once per frame
    void Update()
    {
    }
}
