/*
 * Shows a terms-of-service panel until every agreement toggle is checked, then hides it and saves
 * completion. Awake gathers the toggles, IsOpen says whether the panel is needed, and Update polls
 * the toggles each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.UI;

public class GUITermsOfService : MonoBehaviour
{
    public GameObject m_agreement1;
    public GameObject m_agreement2;

    static GUITermsOfService s_instance;
    List<UIToggle> m_agreementToggles = new List<UIToggle>();

    public GUITermsOfService instance
    {
        get { return s_instance; }
    }

    void Awake()
    {
        s_instance = this;
        // Only UIToggle components on the two objects themselves are gathered, not those on their
        // children.
        m_agreementToggles.AddRange(m_agreement1.GetComponents<UIToggle>());
        m_agreementToggles.AddRange(m_agreement2.GetComponents<UIToggle>());
    }

    public bool IsOpen
    {
        get
        {
            // True until Update saves completion.
            var isOpen = !PlayerPrefsData.IsTermsOfServicesComplete;
            // 한국쪽만 이용약관 표시
            if (DataManager.instance.LanguageCode != "ko")
                isOpen = false;
            return isOpen;
        }
    }

    public void Open()
    {
        this.gameObject.SetActive(true);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Any unchecked toggle ends this frame's check; with no toggles, the panel closes at once.
        for (int i = 0; i < m_agreementToggles.Count; i++)
        {
            if (!m_agreementToggles[i].value)
                return;
        }

        this.gameObject.SetActive(false);
        // Update stops running once the object is inactive, so this runs once each time the panel
        // is shown.
        PlayerPrefsData.IsTermsOfServicesComplete = true;
    }
}
