/*
 * Shows a per-stage leaderboard of social friends' scores plus the player's own, with a button
 * that either invites friends or starts a social connect. SetStageData matches each friend's stage
 * record from UserDataManager to a SocialManager friend and adds the player's saved score. It
 * sorts the entries highest first and hands them to SetList, which fills a pool of reused rows.
 * After a successful connect, the code either reloads everything from the server and then the
 * lobby scene, or loads friends and calls Refresh to rebuild the list for the stored stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIFriendRankCtrl : MonoBehaviour {
	[System.Serializable]
	public class RankInfo
	{
		public int Score;
		public SocialManager.SocialFriend Friend;

		/// <summary>
		/// Orders higher scores first and treats equal scores as 0; List.Sort is not stable, so
		/// tied rows may come out in any order.
		/// </summary>
		public static int CompareRank(RankInfo rank1, RankInfo rank2)
		{
			if(rank1.Score > rank2.Score)
			{
				return -1;
			}
			else if(rank1.Score == rank2.Score)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
	}

	public GameObject m_listItemPrefab;
	public UIGrid m_grid;
	public UILabel m_socialBtnLabel;
	public GameObject m_descriptionLabel;

	GameStageData m_stageData;

	List<GUIFriendRankListItemCtrl> m_itemList = new List<GUIFriendRankListItemCtrl>();
	List<RankInfo> m_rankList = new List<RankInfo>();

	/// <summary>
	/// Rebuilds only if a stage was set earlier; otherwise it does nothing.
	/// </summary>
	void Refresh()
	{
		if(m_stageData != null)
		{
			SetStageData(m_stageData);
		}
	}

	public void SetStageData(GameStageData gameStageData)
	{
		m_stageData = gameStageData;

		SetInfo();

		// The list is cleared even when the player is not logged in, so SetList then hides every
		// row.
		m_rankList.Clear();

		if(XCSingleton<SocialManager>.instance.IsFacebookLoggedIn)
		{
			List<FriendInfo> friendList = XCSingleton<UserDataManager>.instance.Friend.GetFriendsStageData(gameStageData);
			StageClearInfo myClearInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo(gameStageData.InternalName);

			for(int i = 0; i < friendList.Count; i++)
			{
				SocialManager.SocialFriend friend = XCSingleton<SocialManager>.instance.GetFriend(friendList[i].UserName);
				FriendStageInfo info = friendList[i].GetStageInfo(gameStageData.ID);
				// Skips friends that have no matching SocialManager entry or no record for this
				// stage.
				if(friend != null && info != null)
				{
					RankInfo rankInfo = new RankInfo();
					rankInfo.Score = info.Score;
					rankInfo.Friend = friend;
					
					m_rankList.Add(rankInfo);
				}				
			}

			// The player's own entry keeps Friend null, and SetList uses that null to draw the row
			// as the player; the entry is added only when a saved clear exists.
			RankInfo myInfo = new RankInfo();
			if(myClearInfo != null)
			{
				myInfo.Score = myClearInfo.Score;
				m_rankList.Add(myInfo);
			}

            m_rankList.Sort(RankInfo.CompareRank);
		}

		SetList();
	}

	public void SetInfo()
	{
		if(XCSingleton<SocialManager>.instance.IsFacebookLoggedIn)
		{
			m_socialBtnLabel.text = DataManager.instance.String.Get("ui_invite");
			m_socialBtnLabel.transform.parent.gameObject.SetActive(false);
;			
			m_descriptionLabel.SetActive(false);
		}
		else
		{
			m_socialBtnLabel.text = DataManager.instance.String.Get("ui_connect");
			m_socialBtnLabel.transform.parent.gameObject.SetActive(true);

			m_descriptionLabel.SetActive(true);
		}
	}

    private void SetList()
    {
        // Rows are pooled, and new ones are created only when the list outgrows the pool; rank is
        // the index plus one. With 3 entries and 5 pooled rows, rows 0-2 show ranks 1-3 and rows
        // 3-4 are hidden.
        for (int i = 0; i < m_rankList.Count; i++)
        {
            if (i >= m_itemList.Count)
            {
                GameObject item = Instantiate(m_listItemPrefab) as GameObject;
                GUIFriendRankListItemCtrl itemCtrl = item.GetComponent<GUIFriendRankListItemCtrl>();
                // The local transform is reset after parenting, so the new row starts at the
                // grid's origin until Reposition places it.
                itemCtrl.transform.parent = m_grid.transform;
                itemCtrl.transform.localPosition = Vector3.zero;
                itemCtrl.transform.localRotation = Quaternion.identity;
                itemCtrl.transform.localScale = Vector3.one;

                m_itemList.Add(itemCtrl);
            }

            RankInfo info = m_rankList[i];
            m_itemList[i].gameObject.SetActive(true);
            m_itemList[i].SetFriendData(i + 1, info.Friend, info.Score, info.Friend == null);
        }

        for (int i = m_rankList.Count; i < m_itemList.Count; i++)
        {
            m_itemList[i].gameObject.SetActive(false);
        }
	
		m_grid.Reposition();
	}

	public void SocialBtnClicked()
	{
		if(XCSingleton<SocialManager>.instance.IsFacebookLoggedIn)
		{
			XCSingleton<SocialManager>.instance.InviteFriends();
		}
		else
		{
			GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
			GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Connecting);
			XCSingleton<NetworkManager>.instance.ConnectSocial(ConnectSocialFinished);
		}
	}

	void ConnectSocialFinished(bool success, int state, string error)
	{
		if(success)
		{
			// State 2 triggers a full server reload, and the OK button on its success panel
			// reloads the lobby scene; other states only fetch friends and refresh this ranking.
			if(state == 2)
			{
				XCSingleton<NetworkManager>.instance.loadAllFinishedEvent += LoadAllFinishedEvent;
				XCSingleton<NetworkManager>.instance.LoadAllFromServer();
			}
			else
			{
				XCSingleton<NetworkManager>.instance.loadAllFinishedEvent += LoadSocialFriendsFinishedEvent;
				XCSingleton<NetworkManager>.instance.LoadSocialFriends();
			}
		}
		else
		{
			GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
			GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Fail);
		}
	}

	void LoadAllFinishedEvent(bool success)
	{
		GUISocialConnectPanel.instance.okBtnEvent += ReloadScene;
		GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
		GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Success);
	}

	void ReloadScene()
	{
		GUILoadingCtrl.LoadLevel("LobbyScene");
	}

	void LoadSocialFriendsFinishedEvent(bool success)
	{
		GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
		GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Success);
		
		Refresh();
	}
}
