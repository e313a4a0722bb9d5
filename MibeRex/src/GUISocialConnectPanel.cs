/*
 * Popup that reports a Facebook or Google sign-in. SetSocialState picks the provider. OpenPanel
 * then hides all six provider views and shows that provider's connecting, success or fail view.
 * The panel is found lazily under the UIRoot. There is no Awake here, so only the accessor's
 * search or an outside assignment sets s_instance. The OK callback runs at most once and is then
 * dropped.
 */
using UnityEngine;

public class GUISocialConnectPanel : MonoBehaviour
{
	public enum ConnectState
	{
		Connecting = 0,
		Success,
		Fail,
	}
	
	public enum SocialState
	{
		Facebook = 0,
		Google,
	}
	
	public delegate void OKBtnHandler();
	
	public event OKBtnHandler okBtnEvent;
	
	public static GUISocialConnectPanel s_instance;	
    public static GUISocialConnectPanel instance
    {
        get
        {
            if(null == s_instance)
            {
                UIRoot popupRoot = GameObject.FindObjectOfType<UIRoot>();
            	s_instance = popupRoot.GetComponentInChildren<GUISocialConnectPanel>(true);
            }
            
	        return s_instance;
		}
    }
		
    /// <summary>
    /// These point at the chosen provider's three views and are reassigned on each OpenPanel.
    /// </summary>
    private GameObject m_connectingObject;
    private GameObject m_successObject;
    private GameObject m_failObject;
	
	public GameObject m_connectingFacebook;
	public GameObject m_successFacebook;
	public GameObject m_failFacebook;
	
	public GameObject m_connectingGoogle;
	public GameObject m_successGoogle;
	public GameObject m_failGoogle;
	
	/// <summary>
	/// Kept so that the back button can tell whether a result has arrived.
	/// </summary>
	public ConnectState m_connectState;
	private SocialState m_socialState;
	
	/// <summary>
	/// Call this before OpenPanel. Without it the field keeps its default, Facebook.
	/// </summary>
	public void SetSocialState( SocialState socialState )
	{
		m_socialState = socialState;
	}
	
	// This function is called when the MonoBehaviour will be destroyed.
    protected void OnDestroy()
	{
		s_instance = null;
	}
	
	public void OpenPanel(ConnectState state)
	{
		m_connectState = state;
		
		gameObject.SetActive(true);		
		
		SendMessage( "OpenAnimation", SendMessageOptions.DontRequireReceiver );
		
		// All six views are cleared first, so views from the other provider do not stay visible
		// after a switch.
		m_connectingFacebook.SetActive( false );
		m_successFacebook.SetActive( false );
		m_failFacebook.SetActive( false );
		m_connectingGoogle.SetActive( false );
		m_successGoogle.SetActive( false );
		m_failGoogle.SetActive( false );
		
		if( m_socialState == SocialState.Facebook )
		{
			m_connectingObject = m_connectingFacebook;
			m_successObject = m_successFacebook;
			m_failObject = m_failFacebook;		
		}
		else if( m_socialState == SocialState.Google )
		{
			m_connectingObject = m_connectingGoogle;
			m_successObject = m_successGoogle;
			m_failObject = m_failGoogle;				
		}
		
		m_connectingObject.SetActive( state == ConnectState.Connecting );
		m_successObject.SetActive( state == ConnectState.Success );
		m_failObject.SetActive( state == ConnectState.Fail );		
	}
	
	public void BackButtonClosePanel()
	{
		// While connecting, the back button does nothing, so the panel stays up until the
		// connection succeeds or fails.
		if( m_connectState == ConnectState.Fail || m_connectState == ConnectState.Success )
		{
			ClosePanel();
		}		
	}

	public void ClosePanel()
	{
		// Listeners are cleared here too, so closing by the back button never runs the OK
		// callback.
		okBtnEvent = null;
		
		SendMessage( "CloseAnimation", SendMessageOptions.DontRequireReceiver );
	}
	
	public void OKBtnClicked()
	{
		if( null != okBtnEvent )
		{
			okBtnEvent();
		}
		
		okBtnEvent = null;
		
		ClosePanel();
	}		
}
