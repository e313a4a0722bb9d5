/*
 * Fills one leaderboard row with rank, score, name and a profile photo that arrives later through
 * a callback.
 */
using UnityEngine;

public class GUIFriendRankListItemCtrl : MonoBehaviour {
	public UITexture m_profilePhoto;
	public UILabel m_rankLabel;
	public UILabel m_nameLabel;
	public UILabel m_scoreLabel;
	public UISprite m_boxLineSprite;

	public void SetFriendData(int rank, SocialManager.SocialFriend friend, int score, bool isMe = false)
	{
		m_rankLabel.text = rank.ToString();
		m_scoreLabel.text = score.ToString();

		// The player's row takes its name and photo from SocialManager and uses a separate frame
		// sprite; other rows need a non-null friend.
		if(isMe)
		{
			m_nameLabel.text = XCSingleton<SocialManager>.instance.UserName;
			XCSingleton<SocialManager>.instance.LoadProfilePhoto(LoadPhotoCallback);
			m_boxLineSprite.spriteName = "box_line2";
		}
		else
		{
			m_nameLabel.text = friend.Name;
			friend.LoadProfilePhoto(LoadPhotoCallback);
			m_boxLineSprite.spriteName = "box_line";
		}
	}

	void LoadPhotoCallback(Texture2D tex)
	{
		m_profilePhoto.mainTexture = tex;
	}
}
