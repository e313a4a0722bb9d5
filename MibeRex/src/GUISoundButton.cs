/*
 * Ties a toggle to either background music or effect sound in the SoundManager singleton, chosen
 * by m_isBGM. The toggle is set on when the sound is off, so its checked state means muted.
 */
using UnityEngine;

public class GUISoundButton : MonoBehaviour
{
	private UIToggle m_toggle;
	public bool m_isBGM;
	// Use this for initialization
	void Start ()
	{
		m_toggle = GetComponent<UIToggle>();
		if( m_isBGM )
		{
			if( XCSingleton<MibeRex.SoundManager>.instance.IsBGMOn )
			{
				m_toggle.Set(false);
			}
			else
			{
				m_toggle.Set(true);
			}
		}
		else
		{
			if( XCSingleton<MibeRex.SoundManager>.instance.IsVFXOn )
			{
				m_toggle.Set(false);
			}
			else
			{
				m_toggle.Set(true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnButtonDown()
	{
		if( m_isBGM )
		{
			if( XCSingleton<MibeRex.SoundManager>.instance.IsBGMOn )
			{
				XCSingleton<MibeRex.SoundManager>.instance.OffBGM();
			}
			else
			{
				XCSingleton<MibeRex.SoundManager>.instance.OnBGM();				
			}
			
			// The toggle is read back from the manager after the switch, so it follows the
			// manager's actual state instead of just flipping.
			m_toggle.Set( !XCSingleton<MibeRex.SoundManager>.instance.IsBGMOn );
		}
		else
		{
			if( XCSingleton<MibeRex.SoundManager>.instance.IsVFXOn )
			{
				XCSingleton<MibeRex.SoundManager>.instance.OffVFX();
			}
			else
			{
				XCSingleton<MibeRex.SoundManager>.instance.OnVFX();				
			}
			
			m_toggle.Set( !XCSingleton<MibeRex.SoundManager>.instance.IsVFXOn );			
		}
	}
}
