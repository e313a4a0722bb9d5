using UnityEngine;

public class GUIStageClearEffect : MonoBehaviour
{
	// 대응하는 스테이지의 이름.
	public string m_stageInternalName;
	
	private Animator m_animator;
	public Transform m_selfTransform;
	
	public bool CanPlayAnim;
	
	public Transform SelfTransform
	{
		get 
		{ 
			if ( m_selfTransform == null ) 
			{
				m_selfTransform = this.transform;
			}
		
			return m_selfTransform; 
		}
	}
	
	// 이펙트를 계산한다.
	public void InitClearEffect()
	{
		// Cleared first so a flag left over from an earlier init cannot trigger the finish
		// animation.
		CanPlayAnim = false;
		
		if( null == m_animator )
		{
			m_animator = GetComponent<Animator>();
		}
		
		// 1. 스테이지 데이터를 얻는다.
		GameStageData stageData = DataManager.instance.GameStage.GetStageData( m_stageInternalName );
		
		// 스테이지 데이터가 없다. 
		// 파라미터로 들어온 스테이지의 이름이 제대로 되었는지 확인해야 한다.
		if( null == stageData )
		{
			return;
		}
		
		// 스테이지가 열리지 않았다면, 스톱.
		if( false == XCSingleton<UserDataManager>.instance.IsStageOpen( stageData ) )
		{
			return;
		}
		
		// 2. 스테이지 클리어 정보를 얻는다.
		StageClearInfo stageClearInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo( m_stageInternalName );
		
		// 별 획득 정보가 없다면, 이펙트 스톱.
		if( null == stageClearInfo || stageClearInfo.PlayCount < 1 )
		{
			return;
		}
		
		GameStageData curStageData = MibeRex.GameManager.gameStageData;
		
		// 현재 스테이지 정보에 입력값이 들어있지 않다면, 무조건 가능한 이펙트로 권유한다.
		if( null == curStageData )
		{
			PlayAlreadyClearedStageAnim();
			return;
		}
		
		// 포인터 비교 - 현재 열린 스테이지와 입력값이 다르다면, 클리어 정보가 있을 때만 클리어 애니메이션을 재생하고 스톱.
		if( (object)curStageData != (object)stageData )
		{
			if( XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo( m_stageInternalName ) != null )
			{
				PlayAlreadyClearedStageAnim();
			}
			
			return;
		}
		
		// 현재 스테이지를 클리어하고 나온 것이라면 그에 대응하는 애니메이션을 트리거한다.
		if( GUIStageMapCtrl.PlayOpen )
		{
			PlayFinishStageAnim();
		}
		// 현재 스테이지를 클리어한 적이 있는 게임을 새로 시작한 뒤 클리어한 것으로 가정하고 애니메이션을 트리거한다.
		else
		{
			PlayAlreadyClearedStageAnim();
		}
	}
	
	public void PlayAlreadyClearedStageAnim()
	{
		m_animator.SetTrigger("on_clear_stage");
	}
	
	/// <summary>
	/// Only arms the flag; the trigger fires when PlayAnim is called later.
	/// </summary>
	public void PlayFinishStageAnim()
	{
		CanPlayAnim = true;
	}

	public void PlayAnim()
	{
		if( CanPlayAnim )
		{
			m_animator.SetTrigger("on_finish_stage");			
		}
	}
}
