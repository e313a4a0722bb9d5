/*
 * Language selection window. Awake binds every child entry, including inactive ones. Picking an
 * entry disables that entry and enables the rest. On close, the lobby scene is reloaded if the
 * language code changed since the window was last enabled.
 */
using UnityEngine;
using MibeRex;
using c2s;

public class GUILanguageCtrl : MonoBehaviour
{
    private GUILanguageListCtrl[] m_list;

    private string currentLanguageCode = string.Empty;

	// Use this for initialization
	void Awake ()
    {
        m_list = GetComponentsInChildren<GUILanguageListCtrl>(true);

        for(int i = 0 ; i < m_list.Length ; ++i)
        {
            m_list[i].Init(this);
        }
	}

    void OnEnable()
    {
        // The snapshot is taken on each enable, so OnClose compares against the language that was
        // active when the window opened.
        currentLanguageCode = DataManager.instance.LanguageCode;
    }

    public void OnListItem(GUILanguageListCtrl target)
    {
        for (int i = 0; i < m_list.Length; ++i)
        {
            if (m_list[i] == target)
            {
                m_list[i].On();
            }
            else
            {
                m_list[i].Off();
            }
        }
    }

    public void OnClose()
    {
        gameObject.SetActive(false);

        if (currentLanguageCode != DataManager.instance.LanguageCode)
        {
            // The current UI font is cleared before the lobby scene is reloaded under the new
            // language.
            XCSingleton<FontSelector>.instance.ClearCurrentUIFont();
            GUILoadingCtrl.LoadLevel("LobbyScene");
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
	
}
