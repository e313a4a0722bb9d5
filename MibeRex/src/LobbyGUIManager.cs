/*
 * Runs the lobby screen. It holds references to the lobby panels and forwards open requests to
 * them. It also owns the stage map, which is split into portal prefabs that each cover a set of
 * theme names. Requests to show a theme go through ChangeGUIStageMapCtrl and CenterOnTheme, which
 * either recentre the loaded map or start LoadingGUIStageMapCtrl to swap prefabs behind a loading
 * animation. OnAwake picks the starting theme and, on the first lobby load only, may open a social
 * prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MibeRex;
using MibeRex.GUITutorial;

public class LobbyGUIManager : XCSingleton<LobbyGUIManager>
{
	public GUIGameStageInfo m_gameStageInfo;
	public GUISendHeart m_sendHeart;
	public GUIHeartPanel m_heartPanel;
	public GUISocialConnectPanel m_socialConnectPanel;
	public GUIServerLoadingPanel m_serverLoadingPanel;
	public GUIStarBoxPanel m_starBoxPanel;
	public GUIPortPanel m_portPanel;
	public GUINPCBoosterPanel m_npcBoosterPanel;
	public GUITreasureBoxPanel m_treasureBoxPanel;
	public GUITreasureOpenPanel m_treasureOpenPanel;
	public GUICharacterPanel m_characterPanel;
	public GUICharacterLevelUpPanel m_characterLevelUpPanel;
	public GUIMileageConvertPanel m_mileageConvertPanel;
	public GUICashShopPanel m_cashShopPanel;
	public GUIGoldShopPanel m_goldShopPanel;
	public GUIYesOrNoPanel m_yesOrNoPanel;
	public GUIUserInfoPanel m_userInfoPanel;
	public GameObject m_rewardMoveItemPrefab;

	/// <summary>
	/// Each entry maps a group of theme names to one map prefab. Lookups scan in list order, so the
	/// first entry listing a theme wins.
	/// </summary>
	public List<StagePortalInfo> m_stagePortalInfos = new List<StagePortalInfo>();
	
	public Transform m_stageMapRoot;
	
	/// <summary>
	/// Index into m_stagePortalInfos of the loaded map, or -1 when none is loaded. It is set as
	/// soon as a load starts, before the new map exists.
	/// </summary>
	private int m_currentPortalIndex = -1;	
	private GUIStageMapCtrl m_currentStageMapCtrl = null;

	public Animator m_loadingAnimator;

	public GUIGameStageInfo gameStageInfo
	{
		get
		{
			return m_gameStageInfo;
		}
	}

	public GUIStageMapCtrl CurrentStageMapCtrl
	{
		get
		{
			return m_currentStageMapCtrl;
		}
	}

	/// <summary>
	/// Forgets and destroys the loaded map, so the next theme request builds a map directly, with
	/// no transition animation.
	/// </summary>
	public void ClearPortalIndex()
	{
		m_currentPortalIndex = -1;

		if( m_currentStageMapCtrl != null )
		{
			Destroy( m_currentStageMapCtrl.gameObject );
			m_currentStageMapCtrl = null;
		}
	}

	/// <summary>
	/// Searches the portals for the theme. If the theme's portal is already loaded, this only
	/// recentres the map. Otherwise it records the new index and starts the load coroutine. A theme
	/// that no portal lists is ignored.
	/// </summary>
	public void ChangeGUIStageMapCtrl( string themeName, bool isNext = true, bool isPlayingShip = true )
	{
		for( int i = 0; i < m_stagePortalInfos.Count; ++i )
		{
			bool isFind = false;
			for( int j = 0; j < m_stagePortalInfos[i].themeNames.Length; ++j )
			{
				if( m_stagePortalInfos[i].themeNames[j] == themeName )
				{
					if( m_currentPortalIndex == i )
					{
						CenterOnTheme( themeName, isPlayingShip );
						return;                        
					}
					m_currentPortalIndex = i;
					isFind = true;
					break;
				}
			}

			if( isFind )
			{
				StartCoroutine( LoadingGUIStageMapCtrl( m_stagePortalInfos[i].stagePortalPrefab, themeName, isNext, isPlayingShip ) );
				break;
			}
		}
	}

	/// <summary>
	/// With no map loaded, the new map is built at once and no animation runs. Otherwise the ship
	/// leaves the old map, the loading animation covers the swap, and the ship arrives on the new
	/// map. Leaving toward the next port (isNext) means arriving at the new map's previous port,
	/// and the reverse.
	/// </summary>
	private IEnumerator LoadingGUIStageMapCtrl( GameObject stagePortalPrefab, string themeName, bool isNext, bool isPlayingShip )
	{
		bool isPlayingLoadingAnimation = m_currentStageMapCtrl == null ? false : true;
		if( isPlayingLoadingAnimation )
		{
			if( isPlayingShip )
			{
				if( isNext )
				{
					m_currentStageMapCtrl.CenterOnNextPort();
					if( m_currentStageMapCtrl.m_guiStageMapPortNext != null )
					{
						m_currentStageMapCtrl.m_guiStageMapPortNext.PlayPortStartAnimation();

						// Waits one frame at a time until the port reports its departure animation
						// finished.
						while( m_currentStageMapCtrl.m_guiStageMapPortNext.IsPlayingAnimation )
						{
							yield return null;
						}
					}
				}
				else
				{
					m_currentStageMapCtrl.CenterOnPrevPort();
					if( m_currentStageMapCtrl.m_guiStageMapPortPrev != null )
					{
						m_currentStageMapCtrl.m_guiStageMapPortPrev.PlayPortStartAnimation();

						while( m_currentStageMapCtrl.m_guiStageMapPortPrev.IsPlayingAnimation )
						{
							yield return null;
						}
					}
				}
			}

			m_loadingAnimator.enabled = true;
			m_loadingAnimator.Play( "field_loading" );
			// normalizedTime reaching 1 means the loading clip has played through once; only then
			// is the old map destroyed.
			while( m_loadingAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f )
			{
				yield return null;
			}

			Destroy( m_currentStageMapCtrl.gameObject );
		}

		// Re-parenting keeps world position, so the root is set to unit scale first. This makes
		// the child's local offset independent of the previous scale; the root is rescaled right
		// after.
		m_stageMapRoot.localScale = Vector3.one;
		GameObject newStageMap = NGUITools.AddChild( gameObject, stagePortalPrefab );
		newStageMap.transform.localPosition = new Vector3( 0.0f, -670f, 0.0f );
		newStageMap.transform.parent = m_stageMapRoot;
		
		// Compares screen width with the width a 640:1137 layout would have at this height. For
		// example, 768x1024 gives 768 / (1024/1137*640 ≈ 576.4) ≈ 1.33, and 640x1137 gives exactly
		// 1.
		float scaleFactor = (float)Screen.width / ((float)Screen.height / 1137f * 640f);
		m_stageMapRoot.localScale = new Vector3( scaleFactor, scaleFactor, 1f );
		m_currentStageMapCtrl = newStageMap.GetComponent<GUIStageMapCtrl>();
		
		if( isPlayingLoadingAnimation )
		{
			// Lets the current frame finish with the new map in place before the loading overlay
			// is told to complete.
			yield return new WaitForEndOfFrame();

			m_loadingAnimator.SetTrigger( "LoadingComplete" );

			if( isPlayingShip )
			{
				if( isNext )
				{
					if( m_currentStageMapCtrl.m_guiStageMapPortPrev != null )
					{
						m_currentStageMapCtrl.CenterOnPrevPort();
						m_currentStageMapCtrl.m_guiStageMapPortPrev.PlayPortArrivalAnimation();
					}
				}
				else
				{
					if( m_currentStageMapCtrl.m_guiStageMapPortNext != null )
					{
						m_currentStageMapCtrl.CenterOnNextPort();
						m_currentStageMapCtrl.m_guiStageMapPortNext.PlayPortArrivalAnimation();
					}
				}
			}
			else
			{
				// The index already points at the new portal, so this centres the new map directly
				// and does not start another load.
				CenterOnTheme( themeName, false );
			}

			// Waits first for the animator to enter the end state after the trigger, then for that
			// clip to finish, before switching the animator off.
			while( m_loadingAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash( "field_loading_end" ) )
			{
				yield return null;
			}

			while( m_loadingAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f )
			{
				yield return null;
			}

			m_loadingAnimator.enabled = false;
		}
	}

	/// <summary>
	/// Uses the same portal lookup as ChangeGUIStageMapCtrl. When the theme belongs to another
	/// portal, this loads that map with the default forward ship transition, and isDragging is not
	/// passed on.
	/// </summary>
	public void CenterOnTheme( string themeName, bool isDragging )
	{
		for( int i = 0; i < m_stagePortalInfos.Count; ++i )
		{
			for( int j = 0; j < m_stagePortalInfos[i].themeNames.Length; ++j )
			{
				if( m_stagePortalInfos[i].themeNames[j] == themeName )
				{
					if( m_currentPortalIndex == i )
					{
						m_currentStageMapCtrl.CenterOnTheme( themeName, isDragging );
						return;
					}
					ChangeGUIStageMapCtrl( themeName );
					return;
				}
			}
		}
	}

	public override void OnAwake()
	{
		base.OnAwake ();

		// firstLoad is static, so the social prompts are considered only on the first lobby load
		// in the process.
		if( firstLoad )
		{
			firstLoad = false;

			if( XCSingleton<SocialManager>.instance.IsFacebookLoggedIn && !XCSingleton<GUITutorialManager>.instance.TutorialWillStart )
			{
				// At most one prompt opens per load, each at most once a day. For example, a heart
				// window last shown at 10:00 yesterday may reopen after 10:00 today. The invite is
				// checked only when the heart window is not due.
				if( PlayerPrefsData.SendHeartWindowTime.AddDays(1.0).Ticks < System.DateTime.Now.Ticks )
				{
					PlayerPrefsData.SendHeartWindowTime = System.DateTime.Now;
					OpenSendHeart( GUISendHeart.Type.SendHeart );
				}
				else if( PlayerPrefsData.InviteFriendsWindowTime.AddDays(1.0).Ticks < System.DateTime.Now.Ticks )
				{
					PlayerPrefsData.InviteFriendsWindowTime = System.DateTime.Now;
					XCSingleton<SocialManager>.instance.InviteFriends();
				}
			}			
		}

		XCSingleton<UserDataManager>.instance.CheckNewOpenData();

		// Theme priority: the pending next stage, then the current stage, then the last opened
		// stage, then "theme1".
		if( GameManager.nextGameStageData == null )
		{
			GameStageData gameStageData = GameManager.gameStageData;
			if( gameStageData != null )
			{
				ChangeGUIStageMapCtrl( gameStageData.Theme );
			}
			else
			{
				GameStageData lastGameStageData = XCSingleton<UserDataManager>.instance.GetLastOpenedStage();
				if( lastGameStageData != null )
				{
					ChangeGUIStageMapCtrl( lastGameStageData.Theme );
				}
				else
				{
					ChangeGUIStageMapCtrl( "theme1" );
				}
			}
		}
		else
		{
			ChangeGUIStageMapCtrl( GameManager.nextGameStageData.Theme );
		}

		XCSingleton<SoundManager>.instance.PlaySoundClip( "bgm_lobby", string.Empty, true, 0, 1f );
	}

	public void OpenSendHeartPanel()
	{
		m_sendHeart.OpenPanel( GUISendHeart.Type.SendHeart );
	}

	public void OpenSendHeart( GUISendHeart.Type type )
	{
		m_sendHeart.OpenPanel( type );
	}

	public void OpenHeartPanel()
	{
		m_heartPanel.OpenPanel();
	}

	public void SetSocialConnectState( GUISocialConnectPanel.SocialState state )
	{
		m_socialConnectPanel.SetSocialState( state );
	}
	
	public void OpenSocialConnectPanel( GUISocialConnectPanel.ConnectState state )
	{
		m_socialConnectPanel.OpenPanel( state );
	}
	
	public void OpenServerLoadingPanel( GUIServerLoadingPanel.ConnectState state )
	{
		m_serverLoadingPanel.OpenPanel( state );
	}
	
	public void CloseServerLoadingPanel()
	{
		m_serverLoadingPanel.ClosePanel();
	}

	public void OpenStarBoxPanel( StarBoxData starBoxData )
	{
		m_starBoxPanel.OpenPanel( starBoxData );
	}

	public void OpenPortPanel( PortData portData, GUIStageMapPortCtrl portCtrl )
	{
		m_portPanel.OpenPanel( portData, portCtrl );
	}

	public void OpenNPCBoosterPanel( BoosterData boosterData )
	{
		m_npcBoosterPanel.OpenPanel( boosterData );
	}

	public void OpenTreasureBoxPanel()
	{
		m_treasureBoxPanel.OpenPanel();
	}

	public void OpenTreasureOpenPanel( TreasureBoxData boxData, List<RewardData> rewards )
	{
		m_treasureOpenPanel.SetData( boxData, rewards );
		m_treasureOpenPanel.PlayBoxOpen();
	}

	public void OpenCharacterPanel()
	{
		m_characterPanel.OpenPanel();
	}

	public void OpenCharacterLevelUpPanel( CharacterData characterData )
	{
		m_characterLevelUpPanel.OpenPanel( characterData );
	}

	public void OpenMileageConvertPanel( CharacterData characterData )
	{
		m_mileageConvertPanel.OpenPanel( characterData );
	}

	public void OpenCashShopPanel()
	{
		m_cashShopPanel.OpenPanel();
	}

	public void OpenGoldShopPanel()
	{
		m_goldShopPanel.OpenPanel();
	}

	/// <summary>
	/// Returns the single shared panel instance, so a second call reuses the same panel.
	/// </summary>
	public GUIYesOrNoPanel OpenYesOrNoPanel( string title, string text, string no, string yes )
	{
		m_yesOrNoPanel.OpenPanel( title, text, no, yes );

		return m_yesOrNoPanel;
	}

	public void CreateRewardMoveItem( RewardData reward, Transform transform )
	{
		// The item is parented under this manager and placed at the given transform's world
		// position. Its scale is then forced to one after parenting.
		GUIRewardMoveItem item = ((GameObject)Instantiate( m_rewardMoveItemPrefab )).GetComponent<GUIRewardMoveItem>();
		item.transform.parent = this.transform;
		item.transform.position = transform.position;
		item.transform.localScale = Vector3.one;
		item.SetReward( reward.Type, reward.Param1, reward.Param2 );
	}

	/// <summary>
	/// Input is blocked by disabling the UICamera components; passing false re-enables them, and
	/// null entries are skipped.
	/// </summary>
	public void BlockInput( bool value )
	{
		for( int i = 0; i < m_uiCamera.Length; ++i )
		{
			if( m_uiCamera[i] == null )
			{
				continue;
			}

			m_uiCamera[i].enabled = !value;
		}
	}

	static private bool firstLoad = true;
	public UICamera[] m_uiCamera;
}
