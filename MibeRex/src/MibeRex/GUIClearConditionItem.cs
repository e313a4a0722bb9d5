using UnityEngine;

namespace MibeRex
{
	/// <summary>
	/// HUD item showing how many of one clear condition remain, with a marker once it is met.
	/// </summary>
	public class GUIClearConditionItem : MonoBehaviour
	{
		GameClearCondition m_gameClearCondtion;
		
		public UI2DSprite	m_clearConditionImage;	//!< 스프라이트
		public UILabel		m_clearConditionText;	//!< 표시되는 text
		public GameObject	m_conditionCompleteMarker;	//!< 클리어 조건 달성 
		
		int m_maxCount;
		int m_curCount;

		private bool	m_hasClearConditionEffect;
		
		/// <summary>
		/// 게임상 클리어 조건
		/// </summary>
		/// <value>
		/// The cur game clear condition.
		/// </value>
		public GameClearCondition	curGameClearCondition
		{
			get
			{
				return m_gameClearCondtion;
			}
		}

		/// <summary>
		/// 초기화 한다.
		/// </summary>
		/// <param name='gameClearCondtion'>
		/// Game clear condtion.
		/// </param>
		public void Init(GameClearCondition gameClearCondtion)
		{
			m_gameClearCondtion = gameClearCondtion;
			
			// A sprite already present, from the scene or an earlier Init, is kept.
			if (m_clearConditionImage.sprite2D == null)
			m_clearConditionImage.sprite2D = ResourceManager.instance.GetClearConditionBlockSprite(m_gameClearCondtion);
			
			// Items with a clear-condition effect count through AddCurCountByEffect. All others
			// re-read the condition's own counts every frame.
			m_hasClearConditionEffect = m_gameClearCondtion.HasClearConditionEffect();
			m_maxCount = m_gameClearCondtion.GetMaxCount();
			m_curCount = 0;
		}

		
		/// <summary>
		/// 스프라이트
		/// </summary>
		/// <value>
		/// The sprite.
		/// </value>
		public Sprite	Sprite
		{
			get
			{
				return m_clearConditionImage.sprite2D;
			}
		}

		
		/// <summary>
		/// 스프라이트 트랜스폼
		/// </summary>
		/// <value>
		/// スプライトの位置座標.
		/// </value>
		public Transform	spriteTransform
		{
			get
			{
				return m_clearConditionImage.cachedTransform;
			}
		}
		
		
		void Update()
		{
			if (m_gameClearCondtion == null)
				return;
			
			UpdateContents();
		}

		/// <summary>
		/// BLOCK_REQUIRED counts the full damage, destroy and tag conditions count 1 per call, and
		/// other types pass damage through unchanged.
		/// </summary>
		public int GetBlockCount(int damage)
		{
			switch (m_gameClearCondtion.Type)
			{
			case GAME_CLEAR_CONDITION.BLOCK_REQUIRED:
				break;
			case GAME_CLEAR_CONDITION.DESTROY_REQUIRED:
				damage = 1;
				break;
			case GAME_CLEAR_CONDITION.TAG_REQUIRED:
				damage = 1;
				break;
			}
			
			return damage;
		}

		/// <summary>
		/// effect에 의해 현재 Count를 더해줌..
		/// </summary>
		/// <param name='damage'>
		/// damage
		/// </param>
		public void AddCurCountByEffect(int damage)
		{
			m_curCount += GetBlockCount(damage);
			
			// block을 깼을 때에, 아이템을 흔들어준다.
			iTween.PunchScale(m_clearConditionImage.gameObject, iTween.Hash("amount", new Vector3(2f, 2f, 2f), "time", 0.1f));
			
			// clamp
			if (m_curCount > m_maxCount)
				m_curCount = m_maxCount;
		}

		void UpdateContents()
		{
			if (!m_hasClearConditionEffect)
			{
				m_maxCount = m_gameClearCondtion.GetMaxCount();
				m_curCount = Mathf.Min(m_maxCount, m_gameClearCondtion.GetCurCount());
			}
			
			m_clearConditionText.text = (m_maxCount - m_curCount).ToString();
			
			// Complete once cur reaches max; a max of 0 is complete immediately.
			if (m_maxCount <= m_curCount)
			{
				m_conditionCompleteMarker.SetActive(true);
				m_clearConditionText.gameObject.SetActive(false);
			}
			else
			{
				m_conditionCompleteMarker.SetActive(false);
				m_clearConditionText.gameObject.SetActive(true);
			}
		}
	}
}
