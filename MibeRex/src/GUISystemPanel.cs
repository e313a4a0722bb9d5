/*
 * Shows a modal message with a title and body and runs an optional callback when it closes. The
 * static instance is set in Awake and cleared in OnDestroy. If it is still null, the getter
 * searches under the scene's UIRoot, including inactive children, so the panel can be reached
 * before it has ever been active. Open resolves a string key to localized text, while
 * OpenWithString takes finished text.
 */
using UnityEngine;

public class GUISystemPanel : MonoBehaviour {
    public UILabel m_title;
    public UILabel m_description;

    public delegate void OnCloseSystemPanel();
    OnCloseSystemPanel onCloseSystemPanel;

    static GUISystemPanel s_instance = null;
    public static GUISystemPanel instance {
        get {
            if (s_instance == null) {
                UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();
                s_instance = uiRoot.GetComponentInChildren<GUISystemPanel>(true);
            }
            return s_instance;
        }
    }
    void Awake() {
        s_instance = this;
    }

    void OnDestroy() {
        s_instance = null;
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void Open(string internalName, string subString = "", OnCloseSystemPanel del = null) {
        string mainString = DataManager.instance.String.Get(internalName);

        // If the key has no localized text, the key itself is shown and subString is dropped.
        // Otherwise subString is appended.
        if (string.IsNullOrEmpty(mainString)) {
            mainString = internalName;
        } else {
            mainString += subString;
        }

        string titleString = DataManager.instance.String.Get("ui_system_message_title");

        OpenWithString(titleString, mainString, del);
    }

    public void OpenWithString(string titleString, string mainString, OnCloseSystemPanel del = null) {
        m_title.text = titleString;
        m_description.text = mainString;
        gameObject.SetActive(true);
        // Replaces any callback left from an earlier open that was not closed, including with
        // null.
        onCloseSystemPanel = del;

        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
    }

    public void OnClose() {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);

        // The callback runs at most once per open and is then cleared.
        if (onCloseSystemPanel != null) {
            onCloseSystemPanel();
            onCloseSystemPanel = null;
        }
    }
}
