/*
 * Holds references to the in-game HUD pieces and drives the ones tied to play state. Init sets the
 * stage name, caches the game condition, hides the clear-condition items and records the counter's
 * starting color. Each frame, Update fetches the cameras on first need, keeps the clear-condition
 * panel over the character, and refreshes the score. After the game ends, it also refreshes the
 * limit counter. PlayCharacterAnimation turns each character animation request into Animator
 * parameters plus a background scroll speed, and may shift the path's vanishing point.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MibeRex;

namespace MibeRex
{
	public class GameGUIManager : XCSingleton<GameGUIManager>
	{
		public Camera m_guiCamera;
		public GUIBossHPBar m_guiBossHpBar;
		public GUIBoosterCtrl m_guiBoosterCtrl;
		public GUIUseBooster m_guiUseBooster;
		public UILabel m_scoreText;
		public GUIScoreEffectCtrl m_guiScoreEffectCtrl;
		public GUIReadyBoosterInfo m_guiReadyBoosterInfo;
		public GUICharacterPassiveSkillInfo m_guiCharacterPassiveSkillInfo;
		public GameObject m_shufflingObject;
		public UILabel m_stageName;
		public Transform m_clearConditionTransform;
		public List<GUIClearConditionItem> m_guiClearConditionItems = new List<GUIClearConditionItem>();
		public GUIClearConditionItem m_guiClearConditionScoreItem;
		public UILabel m_gameOverNumberText;
		public Color m_gameOverNumberStartColor;
		private GameCondition m_gameCondition;
		public GUIMatchSpecialEffect m_guiMatchSpecialEffect;
		public GUIGameQuestCtrl m_guiGameQuestCtrl;
		public Transform m_starEffectDestination;
		public Transform m_cardRespawnRoot;
		public Animator m_passivePlayAnimator;
		public GUIGetBoosterInfo m_guiGetBoosterInfo;
		/// <summary>
		/// 게임 메인 카메라
		/// 2016.02.12
		/// </summary>
		private Camera m_worldCam;
		/// <summary>
		/// GUI 메인 카메라
		/// 2016.02.12
		/// </summary>
		private Camera m_guiCam;
		/// <summary>
		/// 좌표 뽑을 대상(UI 따라붙을)
		/// 2016.02.12
		/// </summary>
		public Transform m_characterTarget;
		public GUIGameClearEffectCtrl m_guiGameClearEffectCtrl;
		public Animator m_characterAnimator;
		private Transform m_characterTransform;
		public BackgroundController m_backgroundController;
		PATH_DIRECTION m_pathDirection = PATH_DIRECTION.CENTER;

		public Camera GUICamera
		{
			get
			{
				return m_guiCamera;
			}
		}

		public GUIBossHPBar guiBossHpBar
		{
			get
			{
				return m_guiBossHpBar;
			}
		}

		public GUIUseBooster guiUseBooster
		{
			get
			{
				return m_guiUseBooster;
			}
		}

		public Transform scoreTextTransform
		{
			get
			{
				return m_scoreText.transform;
			}
		}

		public GUIScoreEffectCtrl guiScoreEffectCtrl
		{
			get
			{
				return m_guiScoreEffectCtrl;
			}
		}

		public GUIReadyBoosterInfo guiReadyBoosterInfo
		{
			get
			{
				return m_guiReadyBoosterInfo;
			}
		}

		public GUICharacterPassiveSkillInfo guiCharacterPassiveSkillInfo
		{
			get
			{
				return m_guiCharacterPassiveSkillInfo;
			}
		}

		public GUIClearConditionItem GetGUIClearConditionItem(int index)
		{
            // Index -1 selects the score item. Any other negative index, or one at or past Count,
            // gives null.
            if(index == -1)
            {
                return m_guiClearConditionScoreItem;
            }
            else if (index < 0 || index >= m_guiClearConditionItems.Count)
			{
				return null;
			}
			return m_guiClearConditionItems [index];
		}

		public GUIClearConditionItem GetGUIClearConditionItem(GameClearCondition gcc)
		{
			for(int i = 0; i < m_guiClearConditionItems.Count; i++)
			{
				if(m_guiClearConditionItems[i] == null)
				{
					continue;
				}
				// Compares with == against each item's curGameClearCondition. Null entries are
				// skipped, and no match gives null.
				if(m_guiClearConditionItems[i].curGameClearCondition == gcc)
				{
					return m_guiClearConditionItems[i];
				}
			}
			return null;
		}

		public void ShowGUIGameClearEffect()
		{
			for (int i = 0; i < m_guiClearConditionItems.Count; i++)
			{
				UITweener tw = m_guiClearConditionItems [i].GetComponent<UITweener> ();
				tw.enabled = true;
				// With NGUI's Play(bool forward), Show runs each item's tween backward;
				// HideGUIGameClearEffect runs the same tween forward.
				tw.Play (false);
			}
		}

		public void HideGUIGameClearEffect()
		{
			for (int i = 0; i < m_guiClearConditionItems.Count; i++)
			{
				UITweener tw = m_guiClearConditionItems [i].GetComponent<UITweener> ();
				tw.enabled = true;
				tw.Play (true);
			}
		}

		public void Init()
		{
			if(XCSingleton<GameManager>.instance.CurrentStageData != null)
			{
				m_stageName.text = XCSingleton<GameManager>.instance.CurrentStageData.StageName;
			}
			// When GameManager.gameStageData exists, its localized UIName replaces the name set
			// just above.
			if(GameManager.gameStageData != null)
			{
				m_stageName.text = DataManager.instance.String.Get(GameManager.gameStageData.UIName);
			}
			m_gameCondition = XCSingleton<GameManager>.instance.gameCondition;
			for(int i = 0; i < m_guiClearConditionItems.Count; i++)
			{
				m_guiClearConditionItems [i].gameObject.SetActive (false);
			}
			m_guiBoosterCtrl.Init (GameManager.gameStageData);
			// Recorded so UpdateGameOverNumberText can return to this color when the limit is not
			// close.
			m_gameOverNumberStartColor = m_gameOverNumberText.color;
		}

		private void Update()
		{
			// The cameras and the character target are each fetched on the first Update that finds
			// them null, and are cached after that.
			if(m_worldCam == null)
			{
				m_worldCam = XCSingleton<GameManager>.instance.GameCamera;
			}
			if(m_guiCam == null)
			{
				m_guiCam = XCSingleton<GameGUIManager>.instance.GUICamera;
			}
			if(m_characterTarget == null)
			{
				m_characterTarget = m_characterAnimator.transform;
			}

			if(m_clearConditionTransform != null)
			{
				// Converts the character's position to a viewport point with the world camera,
				// then back to world space with the GUI camera, so the panel tracks the character
				// on screen. Setting z to 0 keeps it on the UI plane.
				Vector3 pos = m_guiCam.ViewportToWorldPoint(m_worldCam.WorldToViewportPoint(m_characterTarget.transform.position));
				pos.z = 0;
				m_clearConditionTransform.position = pos;
			}
			if(XCSingleton<GameManager>.instance.IsGameEnd)
			{
				UpdateGameOverNumberText();
			}
			// "n0" gives group separators and no decimals; for example, 12345 shows as "12,345" in
			// an English culture.
			m_scoreText.text = XCSingleton<GameManager>.instance.Score.ToString("n0");
		}

		public void UpdateGameOverNumberText()
		{
			string resultString = "-";
			// Shows the remaining time or moves, clamped at 0. If both limits exist, the later one
			// in the list wins, and with neither the text stays "-". For example, a 20-move limit
			// after 23 turns shows "0".
			for(int i = 0; i < m_gameCondition.gameOverConditions.Count; i++)
			{
				if(m_gameCondition.gameOverConditions[i] == null)
				{
					continue;
				}
				if(m_gameCondition.gameOverConditions[i].Type == GAME_OVER_CONDITION.TIME_LIMIT)
				{
					resultString = Mathf.Max (0, m_gameCondition.gameOverConditions[i].GetMaxCount () - m_gameCondition.CurrentTime).ToString ();
				}
				if(m_gameCondition.gameOverConditions[i].Type == GAME_OVER_CONDITION.MOVE_LIMIT)
				{
                    
                    resultString = Mathf.Max (0, m_gameCondition.gameOverConditions[i].GetMaxCount () - m_gameCondition.CurrentTurn).ToString ();
				}
			}
			m_gameOverNumberText.text = resultString;
			// White once the game is waiting to end or has ended. Orange (255, 100, 0) when
			// GetGameClearRemainTurn is 5 or less. Otherwise, the color saved by Init.
			if(XCSingleton<GameManager>.instance.gamePhase == GAME_PHASE.WAITFOREND || XCSingleton<GameManager>.instance.IsGameEnd)
			{
				m_gameOverNumberText.color = new Color (1f, 1f, 1f, 1f);
			}
			else if(XCSingleton<GameManager>.instance.gameCondition.GetGameClearRemainTurn() <= 5)
			{
				m_gameOverNumberText.color = new Color(255f / 255f,100f / 255f,0 / 255f, 1f);
			}
			else
			{
				m_gameOverNumberText.color = m_gameOverNumberStartColor;
			}
		}

		public void ShowGetBoosterInfo(BoosterData boosterData)
		{
			m_guiGetBoosterInfo.Init (boosterData);
		}

		public void ShowMatchSpecialEffect(int blockNumber)
		{
			m_guiMatchSpecialEffect.ShowMatchSpecialEffects (blockNumber);
		}

		public void ShowShufflingObject()
		{
			m_shufflingObject.SetActive (true);
		}

		public void HideShufflingObject()
		{
			m_shufflingObject.SetActive (false);
		}

		public void OpenGameQuestPanel(GameStageData gameStageData)
		{
			m_guiGameQuestCtrl.OpenGameQuestPanel (gameStageData, m_gameCondition);
		}

		public void OpenGameClearEffectPanel()
		{
			m_guiGameClearEffectCtrl.OpenGameClearEffect ();
		}
		public Transform characterTransform
		{
			get
			{
				if(m_characterTransform == null)
				{
					m_characterTransform = m_characterAnimator.transform;
				}
				return m_characterTransform;
			}
		}

		public BackgroundController backgroundController
		{
			get
			{
				return m_backgroundController;
			}
		}

		float m_animSpeed;
		public void PauseCharacterAnimation()
		{
			// Stores the current speed so ResumeCharacterAnimation can restore it after freezing
			// the Animator.
			m_animSpeed = m_characterAnimator.speed;
			m_characterAnimator.speed = 0;
		}

		public void ResumeCharacterAnimation()
		{
			m_characterAnimator.speed = m_animSpeed;
		}

		public void PlayCharacterAnimation(CHARACTER_ANIM_NAME animName, int param = 0, int score = 0)
		{
			if(m_characterAnimator == null)
			{
				return;
			}
			// A score argument of 0 is replaced by GameManager's current score.
			if(score == 0)
			{
				score = XCSingleton<GameManager>.instance.Score;
			}
			// animSpeed stays 0 unless a case sets it, so most requests set the background speed
			// to 0.
			float animSpeed = 0;
			bool isGradual = false;
			switch(animName)
			{
				case CHARACTER_ANIM_NAME.START:
					{
						m_characterAnimator.SetBool ("IsGameOver", false);
						break;
					}
				case CHARACTER_ANIM_NAME.IDLE:
					{
						m_characterAnimator.SetBool ("IsCombo", false);
						// IDLE is the only case that goes through SetDestSpeed rather than
						// SetSpeedImmediate. Param 1 also turns on IsFever.
						isGradual = true;
						if(param == 1)
						{
							m_characterAnimator.SetBool ("IsFever", true);
						}
						break;
					}
				case CHARACTER_ANIM_NAME.BORING:
					{
						m_characterAnimator.SetInteger ("BoringType", UnityEngine.Random.Range (0, 3));
						m_characterAnimator.SetTrigger ("Boring");
						break;
					}
				case CHARACTER_ANIM_NAME.COMBO:
					{
						// Combo levels are capped at 4, and levels 3 and 4 may shift the path. For
						// example, a combo of 6 becomes 4 and gets speed 60 from
						// GetComboAnimationSpeed.
						if(param > 4)
						{
							param = 4;
						}
						if(param > 2)
						{
							ChangePath ();
						}
						m_characterAnimator.SetInteger ("Combo", param);
						m_characterAnimator.SetBool ("IsCombo", true);
						animSpeed = GetComboAnimationSpeed (param);
						break;
					}
				case CHARACTER_ANIM_NAME.GAME_CLEAR:
					{
						// Only param 0 fires the clear trigger and sets speed 14; any other param
						// leaves the speed at 0.
						if(param == 0)
						{
							m_characterAnimator.SetTrigger ("IsGameClear");
							animSpeed = 14;
						}
						break;
					}
				case CHARACTER_ANIM_NAME.GAME_OVER:
					{
						m_characterAnimator.SetBool ("IsGameOver", true);
						break;
					}
                case CHARACTER_ANIM_NAME.STAR:
                    {
                        // Acts like a level-3 combo, with a possible path shift, but uses a fixed
                        // speed of 65.
                        ChangePath();
						m_characterAnimator.SetInteger ("Combo", 3);
						m_characterAnimator.SetBool ("IsCombo", true);
                        animSpeed = 65;
                        break;
                    }
                case CHARACTER_ANIM_NAME.BOSS_STAGE_IDLE:
                    {
                        m_characterAnimator.SetBool("IsBossStage", true);
                        break;
                    }
				case CHARACTER_ANIM_NAME.ATTACK_BOSS:
					{
						m_characterAnimator.SetInteger ("AttackIdx", param);
						m_characterAnimator.SetTrigger ("OnAttackBoss");
						break;
					}
				case CHARACTER_ANIM_NAME.DAMAGE:
					{
						m_characterAnimator.SetTrigger ("OnDamage");
						break;
					}
				case CHARACTER_ANIM_NAME.ACTIVE_SKILL:
					{
						m_characterAnimator.SetTrigger ("OnActiveSkill");
						break;
					}
				case CHARACTER_ANIM_NAME.LAST_TURN:
					{
						m_characterAnimator.SetBool ("IsLastTurn", true);
						break;
					}
			}
			if(isGradual)
			{
				m_backgroundController.SetDestSpeed (animSpeed);
			}
			else
			{
				m_backgroundController.SetSpeedImmediate (animSpeed);
			}
		}

		void ChangePath()
		{
            // About half of calls change nothing. Otherwise the path moves from CENTER to LEFT or
            // RIGHT with even odds, or from either side back to CENTER, and the vanishing point
            // moves to match.
            float rnd = UnityEngine.Random.Range(0f, 1f);
            if(rnd > 0.5f)
            {
                if(m_pathDirection == PATH_DIRECTION.CENTER)
                {
                    m_pathDirection = UnityEngine.Random.Range(0, 2) == 0 ? PATH_DIRECTION.LEFT : PATH_DIRECTION.RIGHT;
                }
                else
                {
                    m_pathDirection = PATH_DIRECTION.CENTER;
                }
				m_backgroundController.m_backgroundObject.MoveVanishingPoint(m_pathDirection);
			}
		}
		float GetComboAnimationSpeed(int combo)
		{
			// Maps combo levels 0 to 4 to speeds 7, 20, 30, 45 and 60; any other value gives 0.
			switch(combo)
			{
				case 0:
					{
						return 7;
					}
				case 1:
					{
						return 20;
					}
				case 2:
					{
						return 30;
					}
				case 3:
					{
						return 45;
					}
				case 4:
					{
						return 60;
					}
				default:
					break;
			}
			return 0f;
		}

        public void CreateStarBackground(int star)
        {
            m_backgroundController.m_backgroundObject.CreateStarObject(star);
        }

        public void CreateCoinObject(int count)
        {
            m_backgroundController.m_backgroundObject.CreateCoinObject(count);
        }

        public void CreateFinishObject()
        {
            m_backgroundController.m_backgroundObject.CreateFinishObject();
        }
        public void EndFinishObject()
        {
            m_backgroundController.m_backgroundObject.FinishLinePassed();
        }

        public void CreateFriendObject(FriendInfo friendInfo)
        {
            m_backgroundController.m_backgroundObject.CreateFriendObject(friendInfo);
        }

		public void OnOffCursorSwitch(bool state)
		{
			// This sets a static flag on TakeGroupBlockInput, so it applies wherever that type's
			// flag is read, not just in this HUD.
			TakeGroupBlockInput.IsOnlyOneBlockMove = state;
		}

		public GameObject m_turnWarningPanel;
		public void ShowTurnWarning()
		{
			m_turnWarningPanel.SetActive (true);
		}
	}
}
