/*
 * Stage-ready popup. OpenStageInfoPanel stores the stage, and SetInfo fills in the name,
 * description, booster slots, earned stars, start button, friend ranking, clear-condition block
 * icons and boss icon. GameStart checks the cost, which is gold for bonus stages past their free
 * plays and a heart for normal stages. It then collects the selected boosters and passes them to
 * the GUIGameStageInfo given in Init, so Init must run first. Awake hands each booster slot this
 * controller, and the slots use it to call ShowTooltip and HideTooltip.
 */
using UnityEngine;
using System.Collections.Generic;
using Google2u;
using MibeRex;

public class GUIStageInfoCtrl : MonoBehaviour 
{
	public GameObject[] m_scoreLevelMarker;
	public UILabel m_stageName;
	public UILabel m_stageDescription;
	public GameObject[] m_clearStars;
	public UI2DSprite[] m_blockSprite;
	public UI2DSprite m_bossSprite;
	public UILabel[] m_blockLabel;
	public UIGrid m_blockSpriteGrid;
	/// <summary>
	/// Slot i shows booster i of the stage's ReadyBoosterNames.
	/// </summary>
	public GUIStageReadyItemCtrl[] m_guiStageReadyItemCtrl;

	public GameObject m_tooltipObject;
	public UILabel m_tooltipLabel;
	/// <summary>
	/// Arrow i belongs to booster slot i; the two arrays are matched by index.
	/// </summary>
	public GameObject[] m_tooltipArrowObjects;
	
	private GameStageData m_currentStageData;
	
	public GameStageData CurrentStageData
	{
		get { return m_currentStageData; }
	}
	
	private GUIGameStageInfo m_gameStgageInfo;
	
	// Two buttons for normal stage and speical stage.
	public GameObject m_normalStageStartBtnObject;
	public GameObject m_specialStageStartBtnObject;
	
	// Reference for "free" and "price" panel.
	public UISprite m_specialStageFreeSprite;
	public UISprite m_specialStagePriceSprite;
	public UILabel  m_specialStagePriceLabel;
	
	public GUIFriendRankCtrl m_friendRank;
	
    protected void Awake()
    {
		if( null != m_friendRank )
        {
            // The rank window is shown only when Facebook is enabled.
    		m_friendRank.gameObject.SetActive( PlayerPrefsData.IOSFacebookEnabled );
        }
	
		foreach( GUIStageReadyItemCtrl item in m_guiStageReadyItemCtrl )
		{
			item.SetStageInfoCtrl( this );
    	}
    }
	
	public void Init(GUIGameStageInfo stageInfo)
	{
		m_gameStgageInfo = stageInfo;
	}
	
	public virtual void OpenStageInfoPanel(GameStageData stageData)
	{
		gameObject.SetActive(true);
		
		m_currentStageData = stageData;
		
		SetInfo();
	}

	private void SetInfo()
	{
		m_stageName.text = DataManager.instance.String.Get(m_currentStageData.UIName);
		m_stageDescription.text = DataManager.instance.String.Get(m_currentStageData.UIDescription);
		
		// With 3 slots and 2 booster names, slots 0 and 1 are filled and slot 2 is hidden.
		for( int i = 0; i < m_guiStageReadyItemCtrl.Length; ++i )
		{
			if( i < m_currentStageData.ReadyBoosterNames.Length )
			{
				m_guiStageReadyItemCtrl[i].gameObject.SetActive( true );
				
				BoosterData boosterData = DataManager.instance.Booster.GetBoosterData( m_currentStageData.ReadyBoosterNames[i] );
				
				bool bUsePointShow = false;

                // Tutorial 스테이지의 경우에는 포인트 표시 플래그를 켠다.
                {
                    // Only the stages named stage1, stage2 and stage3 set the point display flag.
                    if ( m_currentStageData.InternalName.Equals("stage1") 
                        || m_currentStageData.InternalName.Equals("stage2")
                        || m_currentStageData.InternalName.Equals("stage3") )
                    {
                        bUsePointShow = true;
                    }                
                }
			
				m_guiStageReadyItemCtrl[i].Init( boosterData, bUsePointShow );
				m_guiStageReadyItemCtrl[i].GameStageInfo = m_gameStgageInfo;
			}
			else
			{
				m_guiStageReadyItemCtrl[i].gameObject.SetActive( false );
			}
		}
		
		StageClearInfo stageClearData = XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo( m_currentStageData.InternalName );
		
		// Stars stay at zero for a stage that has never been cleared.
		int numberOfStars = 0;
		
		if( null != stageClearData )
		{
			numberOfStars = stageClearData.Star;
		}
			
		for( int i = 0; i < m_clearStars.Length; ++i )
		{
			// Star i lights when at least i+1 stars were earned, so 2 stars light indices 0 and 1.
			m_clearStars[i].SetActive( numberOfStars >= i + 1 );
		}
				
		// A stage type other than these two hides both start buttons.
		m_normalStageStartBtnObject.SetActive( m_currentStageData.Type == GameStageData.STAGE_TYPE.ST_NORMAL );
		m_specialStageStartBtnObject.SetActive( m_currentStageData.Type == GameStageData.STAGE_TYPE.ST_BONUS );
		
		if( m_currentStageData.Type == GameStageData.STAGE_TYPE.ST_BONUS )
		{
			StagePlayInfo stagePlayInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStagePlayInfo( m_currentStageData.InternalName );
			
			int playCount = 0;
			if( null != stagePlayInfo )
			{
				playCount = stagePlayInfo.PlayCount;
			}
			
			// For example, PlayableNum 3 and 1 play leave 2 free plays. At 3 or more plays the
			// count is not positive and the price is shown.
			int leftPlayCount = m_currentStageData.PlayableNum - playCount;
			
			if( leftPlayCount > 0 )
			{
				m_specialStagePriceSprite.enabled = false;				
				m_specialStagePriceLabel.text = DataManager.instance.String.Get( "ui_stage_bonus_left" ).Replace( "&num", leftPlayCount.ToString() );
			}
			else
			{
				m_specialStagePriceSprite.enabled = true;
				// When PlayableNum is 0 the label shows X0, which matches GameStart charging
				// nothing in that case.
				m_specialStagePriceLabel.text = "X" + ( m_currentStageData.PlayableNum != 0 ? m_currentStageData.PlayGold : 0 );
			}
		}
		
		// This uses the same flag that Awake uses to show or hide the ranking window.
		if( PlayerPrefsData.IOSFacebookEnabled )
		{
			m_friendRank.SetStageData( m_currentStageData );
		}
		
		StageData stageData = XCSingleton<ResourceManager>.instance.GetStageData(m_currentStageData.StageDataName);

		// The level's StageData is wrapped in a GameCondition so that its clear conditions can be
		// read.
		GameCondition gameCondition = new GameCondition();
		
		gameCondition.Init(stageData);
		
		int blockCounter = 0;
		
        // 클리어 조건별로 블록 스프라이트와 갯수를 세팅.
		for ( int i = 0; i < gameCondition.gameClearConditions.Count; i++ )
		{
			if( gameCondition.gameClearConditions[i] == null )
			{
				continue;
			}
			
			// Conditions that cannot be shown use no slot, so the icons pack from slot 0.
			// Conditions beyond the sprite array's length are dropped.
			if ( gameCondition.gameClearConditions[i].CanShowClearConditionGUI() && blockCounter < m_blockSprite.Length )
			{
                // On Blocks Frame
				m_blockSprite[blockCounter].transform.parent.gameObject.SetActive( true );
								
				m_blockSprite[blockCounter].sprite2D = XCSingleton<ResourceManager>.instance.GetClearConditionBlockSprite( gameCondition.gameClearConditions[i] );				
				
                // On Frame
				m_blockLabel[blockCounter].transform.parent.gameObject.SetActive( true );
                // 블록 갯수를 세팅.
				m_blockLabel[blockCounter].text = gameCondition.gameClearConditions[i].GetMaxCount().ToString();
				
				++blockCounter;
			}
		}
		
		// The panel is reused, so slots left over from a previous stage with more conditions are
		// hidden here.
		for( int i = blockCounter; i < m_blockSprite.Length; ++i )
		{
			if( null == m_blockSprite[i] )
			{
				continue;
			}
			
			m_blockSprite[i].transform.parent.gameObject.SetActive( false );
			m_blockLabel[i].transform.parent.gameObject.SetActive( false );
		}
				
		Google2u.ClientStageDataRow boardDataRow = ClientStageData.Instance.GetRow( m_currentStageData.InternalName );
        // 보스 스테이지인 경우. 보스 아이콘 스프라이트를 세팅한다.
		if( string.IsNullOrEmpty( boardDataRow._BossID ) )
		{
			m_bossSprite.transform.parent.gameObject.SetActive( false );
		}
		else
		{
			ClientBossDataRow bossData = ClientBossData.Instance.GetRow( boardDataRow._BossID );
			
			m_bossSprite.transform.parent.gameObject.SetActive( true );				
			m_bossSprite.sprite2D = XCSingleton<ResourceManager>.instance.GetBossIconSprite( bossData, false );
		}
	
		// The grid is repositioned after the slots are toggled, so the visible icons close up the
		// gaps.
		m_blockSpriteGrid.Reposition();
	}
	
	/// <summary>
	/// This re-reads everything from the stored stage, so OpenStageInfoPanel must have been called
	/// first.
	/// </summary>
	public void Refresh()
	{
		SetInfo();
	}
		
	public void GameStart()
	{
		int gold = 0;
		
		// Special Stage
		if( m_currentStageData.Type == GameStageData.STAGE_TYPE.ST_BONUS )
		{
			// A PlayableNum of 0 keeps gold at 0. With PlayableNum 3 and 3 plays, gold becomes
			// PlayGold.
			if( m_currentStageData.PlayableNum != 0 )
			{				
				StagePlayInfo stagePlayInfo 
					= XCSingleton<UserDataManager>.instance.StageClearData.GetStagePlayInfo( m_currentStageData.InternalName );
				
				int playCount = 0;
				if( null != stagePlayInfo )
				{
					playCount = stagePlayInfo.PlayCount;
				}
				
				if( playCount >= m_currentStageData.PlayableNum )
				{
					gold = m_currentStageData.PlayGold;
				}
			}
			
			// When there is not enough gold, the gold shop opens and this panel stays open.
			if( gold > XCSingleton<UserDataManager>.instance.UserData.Gold )
			{
				GUIGoldShopPanel.instance.OpenPanel();
				return;
			}
		}
		// Normal Stage
		else
		{				
			// 하트가 비어 있는지 체크한다.
			if( XCSingleton<UserDataManager>.instance.UserData.IsHeartEmpty )
			{
				// With no hearts left, the heart panel opens and this panel closes.
				XCSingleton<LobbyGUIManager>.instance.OpenHeartPanel();
			    
                ClosePanel();
				
				return;
			}
		}
				
		List< BoosterData > boosterDatas = new List< BoosterData >();
		
		for( int i = 0; i < m_guiStageReadyItemCtrl.Length; ++i )
		{
			// activeInHierarchy skips the slots that SetInfo hid for this stage.
			if( m_guiStageReadyItemCtrl[i].gameObject.activeInHierarchy &&
				m_guiStageReadyItemCtrl[i].IsSelected )
			{
				boosterDatas.Add( m_guiStageReadyItemCtrl[i].BoosterData );
			}
		}
		
		// gold is the charge for this start, and it is 0 when the play is free.
		m_gameStgageInfo.GameStart( boosterDatas.ToArray(), gold );
	}
	
	public void ClosePanel()
	{
		SendMessage( "CloseAnimation", SendMessageOptions.DontRequireReceiver );
	}
	
	public void ShowTooltip( GUIStageReadyItemCtrl booster )
	{
		m_tooltipObject.SetActive( true );		
		m_tooltipLabel.text = DataManager.instance.String.Get( booster.BoosterData.Description );	
	
		// If the booster is not one of the slots, the arrow at index 0 is shown.
		int selectedIndex = 0;
		for( int i = 0; i < m_guiStageReadyItemCtrl.Length; ++i )
		{
			if( booster == m_guiStageReadyItemCtrl[i] )
			{
				selectedIndex = i;
			}
		}		
		
		for( int i = 0; i < m_tooltipArrowObjects.Length; ++i )
		{
			m_tooltipArrowObjects[i].SetActive( i == selectedIndex );
		}		
	}
	
	public void HideTooltip()
	{
		m_tooltipObject.SetActive( false );		
	}
}
