using System.Reflection;
using UnityEngine;

// For the player reading `show`: the friend's name on a friend's marker on the scenery, where the
// game shows the friend's photo.
public class FriendMarkerView : MonoBehaviour
{
	public UILabel m_nameLabel;

	void Awake()
	{
		m_nameLabel.name = "FriendName";
	}

	void Update()
	{
		SocialManager.SocialFriend friend = typeof(BackgroundFriend).GetField("m_socialFriend", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GetComponent<BackgroundFriend>()) as SocialManager.SocialFriend;
		m_nameLabel.text = friend == null ? "" : "friend " + friend.Name;
	}
}
