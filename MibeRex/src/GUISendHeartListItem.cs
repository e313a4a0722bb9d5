/*
 * One row of a heart-sending friend list. It shows the friend's name and a profile photo that
 * loads asynchronously, keeps the friend for later lookup, and reports toggle changes to the
 * owning GUISendHeart.
 */
using UnityEngine;

public class GUISendHeartListItem : MonoBehaviour {
	
	public UITexture  m_profilePhoto;
	public UILabel    m_nameLabel;
	public UIToggle   m_toggle;		
	
	private GUISendHeart m_sendHeart;
	
	public void SetSendHeart( GUISendHeart sendHeart ) {
		m_sendHeart = sendHeart;
	}
	
	public SocialManager.SocialFriend FriendData { get; private set; }
	
	public void SetFriendInfo(SocialManager.SocialFriend friend) {		
		FriendData = friend;
		m_nameLabel.text = friend.Name;
		friend.LoadProfilePhoto( new SocialManager.LoadPhotoEvent( LoadPhotoCallback ) );
	}

	private void LoadPhotoCallback(Texture2D tex) {
		m_profilePhoto.mainTexture = tex;
	}
	
	public void ToggleChanged() {
		// Rows that have no GUISendHeart yet ignore toggle changes.
		if( null != m_sendHeart ) {
			m_sendHeart.ItemSeleced();
		}
	}
}
