/*
 * Hides a profile picture at Awake and, when Facebook is logged in, requests the photo, then shows
 * it on the UITexture once it arrives.
 */
using UnityEngine;

public class UISocialProfileTexture : MonoBehaviour
{
    public GameObject m_gameObject;
	public UITexture m_texture;
	
	void Awake()
	{
		if (null == m_texture)
		{
			m_texture = GetComponent<UITexture>();
		}
		
		if (null == m_gameObject)
		{
			m_gameObject = this.gameObject;
		}
		
        // Hidden first, so the object stays inactive unless SetPhoto later runs.
        Show(false);
		
		if(XCSingleton<SocialManager>.instance.IsFacebookLoggedIn)
        {
			XCSingleton<SocialManager>.instance.LoadProfilePhoto(new SocialManager.LoadPhotoEvent(SetPhoto));
        }
	}
	
	#region UI_ACTION
	
	private void SetPhoto(Texture2D photo)
	{
		// Shows the object even when photo is null, which leaves the existing texture in place.
		Show(true);
		
		if (null != m_texture && null != photo)
		{
			m_texture.mainTexture = photo;
		}
	}
    private void Show(bool show)
    {
        this.gameObject.SetActive(show);
    }
	#endregion
}
