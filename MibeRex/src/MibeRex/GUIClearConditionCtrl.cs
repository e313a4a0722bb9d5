/*
 * Flies a clear-condition icon, or the boss icon, from where it is to its place on the game HUD,
 * driving every UITweener under the object. Init or InitBossCondition sets the icon and count.
 * ClearSetting re-arms the icon, and PlayTweenPosition then aims m_tweener at the matching
 * GUIClearConditionItem sprite or the boss HP bar icon and starts all tweens once. IsPlaying
 * reports whether any tween is unfinished. OnFinished then activates and initializes the HUD item
 * for the stored condition, or, when no condition was set, shows the boss HP bar.
 */
using UnityEngine;

namespace MibeRex
{
	public class GUIClearConditionCtrl : MonoBehaviour
	{
		public UITexture m_texture;
		public UI2DSprite m_sprite;
		public TweenPosition m_tweener;
		public UILabel m_number;
		GameClearCondition m_clearCondition;
		int m_itemIndex;	//! GUIClearConditionItem의 index
		/// <summary>
		/// Makes PlayTweenPosition start the tweens only once until ClearSetting resets it.
		/// </summary>
		bool isStarted = false;
		UITweener[] m_allTweener;
		public bool m_isBossClearCondition = false;

		void Awake()
		{
			// Inactive children are included so tweens on hidden parts are collected too; all are
			// disabled so nothing plays before PlayTweenPosition.
			m_allTweener = GetComponentsInChildren<UITweener>(true);
			StopAllTweenAnimation();
		}

		public void ClearSetting()
		{
			gameObject.SetActive(true);
			isStarted = false;		// 초기화르ㄹ 해주지 않으면 play전에 Finished 된다..		
		}
		
		public void Init(GameClearCondition condition, int itemIndex)
		{
			m_isBossClearCondition = false;
			m_clearCondition = condition;
			m_itemIndex = itemIndex;
			if (m_sprite != null)
				m_sprite.sprite2D = ResourceManager.instance.GetClearConditionBlockSprite(condition);	//!< 스프라이트 설정
			
			// 숫자
			if (m_number != null)
			{
				m_number.text = string.Empty;
				// A maximum count of 0 or less shows no number.
				int num = m_clearCondition.GetMaxCount();
				if (num > 0)
				{
					m_number.text = m_clearCondition.GetMaxCount().ToString();
				}
				else
				{
					m_number.text = string.Empty;
				}
			}
		}
		
		public void InitBossCondition()
		{
			m_isBossClearCondition = true;
			
			// 스프라이트가 있으면 스프라이트, 스프라이트가 없으면 텍스쳐 사용
			if (m_sprite != null)
				m_sprite.sprite2D = ResourceManager.instance.GetBossIconSprite(GameManager.instance.bossController.clientBossData, false);
			if (m_texture != null)
				m_texture.mainTexture = ResourceManager.instance.GetBossIconTexture(GameManager.instance.bossController.clientBossData, false);
			if (m_number != null)
			{
				m_number.text = string.Empty;
			}
		}
		
		public void PlayTweenPosition()
		{
			if (isStarted)
				return;
			
			isStarted = true;
			// With a SpringPosition present, its target is used as the starting point instead of
			// the current local position.
			SpringPosition springPosition = GetComponent<SpringPosition>();
			if(springPosition == null)
				m_tweener.from = transform.localPosition;
			else
				m_tweener.from = springPosition.target;

			// InitBossCondition으로 초기화되었으면 BossIcon위치로, 아니면 ClearConditionItem으로
			if(m_isBossClearCondition)
				m_tweener.to = transform.parent.InverseTransformPoint(GameGUIManager.instance.guiBossHpBar.bossIconTransform.position);
			else
				m_tweener.to = transform.parent.InverseTransformPoint(GameGUIManager.instance.GetGUIClearConditionItem(m_itemIndex).spriteTransform.position);
			// Every collected tween is enabled and played forward, not only m_tweener.
			PlayAllTweenAnimation();
		}
		
		public bool IsPlaying()
		{
			// True if any tween's factor is still below 1; null entries are skipped, and an empty
			// array gives false.
			for (int i = 0; i < m_allTweener.Length; i++)
			{
				if (m_allTweener[i] == null)
					continue;
				if (m_allTweener[i].tweenFactor < 1.0f)	//!< tween factor 종료시 1.0f
				{
					return true;
				}
			}
			
			return false;
		}

		void PlayAllTweenAnimation()
		{
			for (int i = 0; i < m_allTweener.Length; i++)
			{
				if (m_allTweener[i] == null)
					continue;
				m_allTweener[i].enabled = true;
				m_allTweener[i].PlayForward();
			}
		}
		
		void StopAllTweenAnimation()
		{
			for (int i = 0; i < m_allTweener.Length; i++)
			{
				if (m_allTweener[i] == null)
					continue;
				m_allTweener[i].enabled = false;
			}
		}

		
		public void OnFinished()
		{
			// The HUD item is switched on and initialized only when the fly-in ends, so the count
			// appears as the icon arrives.
			if (m_clearCondition != null)
			{
				GUIClearConditionItem clearConditionItem = GameGUIManager.instance.GetGUIClearConditionItem(m_itemIndex);
				if (clearConditionItem != null)
				{
					clearConditionItem.gameObject.SetActive(true);
					clearConditionItem.Init(m_clearCondition);
				}
			}
			else
			{
				GameGUIManager.instance.guiBossHpBar.ShowHpBar();
			}
		}
	}
}
