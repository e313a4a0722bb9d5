/*
 * Shows an app-review panel and keeps a saved player-preference flag saying whether the user went
 * to the store page. Awake publishes the component as a static singleton. Start derives
 * IsAvailable from the saved flag, so it reflects the flag only as it stood at startup.
 */
using UnityEngine;

public class GUIAppReview : MonoBehaviour
{
    public GameObject m_appReviewPanel;
    public bool IsAvailable = true;

    static public GUIAppReview Instance = null;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        IsAvailable = !PlayerPrefsData.IsAppReviewComplete;
    }

    public void Open()
    {
        m_appReviewPanel.SetActive(true);
        m_appReviewPanel.SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {

    }

    // google play store url
    public void OnOpen()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
        PlayerPrefsData.IsAppReviewComplete = true;
        m_appReviewPanel.SetActive(false);
    }

    public void OnClose()
    {
        m_appReviewPanel.SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);

        // Closing clears the flag, but IsAvailable only picks this up on the next Start.
        PlayerPrefsData.IsAppReviewComplete = false;
    }
}
