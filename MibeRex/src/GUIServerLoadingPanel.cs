/*
 * Popup that shows a connecting, failed or session-expired view and runs a one-shot OK callback.
 * Awake sets the static instance and OnDestroy clears it. Opening and closing animations are
 * requested by message, and no receiver is required.
 */
using UnityEngine;

public class GUIServerLoadingPanel : MonoBehaviour
{
	public enum ConnectState
	{
		Connecting = 0,
		Fail,
		SessionExpired,
	}
	
	public delegate void OKBtnHandler();
	
	public event OKBtnHandler okBtnEvent;
	
	public static GUIServerLoadingPanel s_instance;	
    public static GUIServerLoadingPanel instance
    {
        get
        {
            // The search includes inactive children, so the panel is found even before its Awake
            // has run.
            if(null == s_instance)
            {
                UIRoot popupRoot = GameObject.FindObjectOfType<UIRoot>();
            	s_instance = popupRoot.GetComponentInChildren<GUIServerLoadingPanel>(true);
            }
            
	        return s_instance;
		}
    }
	
	public GameObject m_connectingObject;
	public GameObject m_failObject;
	public GameObject m_sessionExpiredObject;
	
	// Awake is called when the script instance is being loaded.
    protected void Awake()
	{
		s_instance = this;
	}
	
	// This function is called when the MonoBehaviour will be destroyed.
    protected void OnDestroy()
	{
		s_instance = null;
	}
	
	public void OpenPanel(ConnectState state)
	{
		gameObject.SetActive(true);

		// Exactly one of the three views is active after this call.
		m_connectingObject.SetActive( state == ConnectState.Connecting );
		m_failObject.SetActive( state == ConnectState.Fail );		
		m_sessionExpiredObject.SetActive( state == ConnectState.SessionExpired );		
		
		SendMessage( "OpenAnimation", SendMessageOptions.DontRequireReceiver );
	}

	public void ClosePanel()
	{
		SendMessage( "CloseAnimation", SendMessageOptions.DontRequireReceiver );
	}
	
	public void OKBtnClicked()
	{
		if( null != okBtnEvent )
		{
			okBtnEvent();
		}
		
		// Listeners are dropped after one click, so each caller must subscribe again before the
		// next opening.
		okBtnEvent = null;
		
		ClosePanel();
	}		
}
