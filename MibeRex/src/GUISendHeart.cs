/*
 * Lists the player's Facebook friends with a toggle each and sends the ticked ones either a heart
 * or a request for one. OpenPanel stores the type, sets the title and fills the grid from
 * SocialManager.FriendList. Rows call ItemSeleced when toggled, so the send button is enabled only
 * while at least one friend is ticked. SendBtnClicked picks the title, text and message code by
 * type, hands the IDs to SocialManager.SendRequest, and closes the panel when the request reports
 * back, whatever the result.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the Facebook friends and sends them a heart, or asks them for one, as a Facebook app
/// request whose data is the SocialMessageData code of the type.
/// </summary>
public class GUISendHeart : MonoBehaviour
{
	public enum Type
	{
		SendHeart,
		RequestHeart,
	}

	public UILabel m_titleLabel;
	public UILabel m_sendBtnLabel;
	public UIButton m_sendBtn;
	public GameObject m_listItemPrefab;
	public UIGrid m_grid;

	private Type m_type;
	private List<GUISendHeartListItem> m_itemList = new List<GUISendHeartListItem>();

	public void OpenPanel( Type type )
	{
		m_type = type;

		gameObject.SetActive( true );
		SendMessage( "OpenAnimation", SendMessageOptions.DontRequireReceiver );

		m_titleLabel.text = DataManager.instance.String.Get( type == Type.SendHeart ? StringData.UI_SEND_HEART : StringData.UI_REQUEST_HEART );
		m_sendBtnLabel.text = DataManager.instance.String.Get( StringData.UI_MESSAGE_SEND );

		SetList();
	}

	public void ClosePanel()
	{
		SendMessage( "CloseAnimation", SendMessageOptions.DontRequireReceiver );
	}

	void SetList()
	{
		int index = 0;

		foreach( SocialManager.SocialFriend friend in XCSingleton<SocialManager>.instance.FriendList )
		{
			// Rows are pooled: new ones are made only when the friend list is longer than any
			// earlier one, and existing rows are reused in order.
			if( index >= m_itemList.Count )
			{
				GameObject obj = (GameObject)Instantiate( m_listItemPrefab );
				GUISendHeartListItem item = obj.GetComponent<GUISendHeartListItem>();
				obj.transform.parent = m_grid.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;

				item.SetSendHeart( this );

				m_itemList.Add( item );
			}

			m_itemList[index].gameObject.SetActive( true );
			m_itemList[index].SetFriendInfo( friend );
			// Every friend starts ticked.
			m_itemList[index].m_toggle.value = true;
			index++;
		}

		// Rows beyond the current friend count are left over from a longer earlier list and are
		// hidden; for example, with 5 rows and 3 friends, rows 3 and 4 are hidden.
		for( int i = index; i < m_itemList.Count; i++ )
		{
			m_itemList[i].gameObject.SetActive( false );
		}

		m_grid.Reposition();

		ItemSeleced();
	}

	List<string> GetSelectedFriendIDs()
	{
		List<string> friendIDs = new List<string>();

		foreach( GUISendHeartListItem item in m_itemList )
		{
			// Hidden pooled rows may still be ticked and still hold an old friend, so the active
			// check keeps them out.
			if( item.gameObject.activeSelf && item.m_toggle.value && item.FriendData != null )
			{
				friendIDs.Add( item.FriendData.SocialID );
			}
		}

		return friendIDs;
	}

	/// <summary>
	/// Called by a row when its toggle changes; sending needs at least one ticked friend.
	/// </summary>
	public void ItemSeleced()
	{
		m_sendBtn.isEnabled = GetSelectedFriendIDs().Count > 0;
	}

	public void SendBtnClicked()
	{
		List<string> friendIDs = GetSelectedFriendIDs();
		if( friendIDs.Count == 0 )
		{
			return;
		}

		string title;
		string message;
		SocialMessageData.SocialMessageType messageType;

		if( m_type == Type.SendHeart )
		{
			title = StringData.SOCIAL_SEND_HEART_TITLE;
			message = StringData.SOCIAL_SEND_HEART_MESSAGE;
			messageType = SocialMessageData.SocialMessageType.SendHeart;
		}
		else
		{
			title = StringData.SOCIAL_REQUEST_HEART_TITLE;
			message = StringData.SOCIAL_REQUEST_HEART_MESSAGE;
			messageType = SocialMessageData.SocialMessageType.RequestHeart;
		}

		// This assignment replaces any earlier handler rather than adding to it.
		XCSingleton<SocialManager>.instance.sendAppRequestFinishEvent = SendRequestFinished;
		XCSingleton<SocialManager>.instance.SendRequest( DataManager.instance.String.Get( message ), friendIDs,
			SocialMessageData.GetSocialMessageData( messageType ), DataManager.instance.String.Get( title ) );
	}

	void SendRequestFinished( bool success, string error )
	{
		if( !success )
		{
			Debug.Log( "GUISendHeart SendRequest failed: " + error );
		}

		ClosePanel();
	}
}
